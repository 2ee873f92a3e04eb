using UnityEngine;

/// <summary>
/// Holds only an exSprite reference; Start and Update do nothing.
/// </summary>
[System.Serializable]
public class ShipJet : MonoBehaviour {
	
	public exSprite exsprite;

	// Use this for initialization
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
}
