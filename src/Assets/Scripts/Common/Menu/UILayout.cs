// Game class missing from the files (UILayout): keeps its object at a fraction screenX (0..1) of the screen's width, seen through the main camera.
using UnityEngine;

[System.Serializable]
public class UILayout : MonoBehaviour
{
	public float screenX;
	
	public virtual void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return;
		Vector3 pos = transform.position;
		pos.x = cam.ViewportToWorldPoint(new Vector3(screenX, 0, pos.z - cam.transform.position.z)).x;
		transform.position = pos;
	}
}
