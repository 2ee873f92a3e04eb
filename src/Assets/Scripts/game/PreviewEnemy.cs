// Game class missing from the files (PreviewEnemy): marks an enemy shown as a preview; InputManager does not aim at it when tapped.
using UnityEngine;

[System.Serializable]
public class PreviewEnemy : MonoBehaviour
{
}
