/*
 * Each frame, places the marker's x within the mapStart–mapEnd span at the same fraction as the
 * player's x between start and end, keeping its y and z.
 */
using UnityEngine;


[System.Serializable]
public class MapProgress : MonoBehaviour{
	public Transform start;
	public Transform end;
	public Transform mapStart;
	public Transform mapEnd;
	public Transform player;
	public Transform marker;
	public float progress;
	
	public virtual void Start () {
		
	}
	
	public virtual void Update () {
		progress = (player.position.x - start.position.x) / (end.position.x - start.position.x);
		// Mathf.Lerp clamps progress to 0..1, so the marker stays at mapStart or mapEnd when the
		// player is outside the range.
		float _progress = Mathf.Lerp( mapStart.position.x, mapEnd.position.x, progress);
		
		Vector3 _pos = marker.position;
		_pos.x = _progress;
		marker.position = _pos;
	}
}
