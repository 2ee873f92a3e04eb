// Game class missing from the files (SubshipInfo): one sub-ship slot of the Ship: whether it is unlocked, its prefab and the place it holds.
using UnityEngine;

[System.Serializable]
public class SubshipInfo {
	public bool active;
	public GameObject obj;
	public SubshipTarget target;
}
