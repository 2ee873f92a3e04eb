// Game class missing from the files (ScreenCrash): marks the screen-crack effect of a cat's attack preview (CatsMenu hides it for cats not owned).
using UnityEngine;

public class ScreenCrash : MonoBehaviour
{
}
