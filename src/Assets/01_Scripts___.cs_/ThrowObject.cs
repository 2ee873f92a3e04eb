/*
 * Aims and traces a ballistic arc. GetInitVel finds the launch slope k from ka·k² − k + ka + sy/sx
 * = 0, where ka = g·sx/(2·speed²), and takes the minus-sign root; an unreachable target or an sx
 * of 0 yields NaN and a horizontal shot. GetPathPos gives the point at time t, offset from
 * startPos, with gravity fixed at 1250.
 */
using UnityEngine;

[System.Serializable]
public class ThrowObject : MonoBehaviour {
	public Entity ent;
	protected float angle;
	protected Vector3 startPos;
	protected Vector3 dir;
	
	protected Vector2 initVel;
	public Vector2 GetInitVel(float speed, float g, Vector3 bp, Vector3 tp ){
		float v0 = speed;
		
		float sx = tp.x - bp.x;
		float sy = tp.y - bp.y;
		
		float ka = g*  sx/(2 * v0 * v0 );
		float kb = (1 + Mathf.Sqrt( 1 - 4 * ka * (ka + sy/ sx )))/( 2 * ka );
		float kc = (1 - Mathf.Sqrt( 1 - 4 * ka * (ka + sy/ sx )))/( 2 * ka );
		
		Vector2 initVel = new Vector2();
		if(float.IsNaN(kc)){
			initVel.x = 1;
			initVel.y = 0;
		}else{
			initVel.x = 1;
			initVel.y = kc * initVel.x;
		}
		initVel = initVel.normalized * speed;
			
		return initVel;
	}
	public Vector3 GetPathPos(float _speed, float _timer){
		Vector3 pathPos = new Vector3();
		
		Quaternion rot = Quaternion.Euler(0, 0, 0);
		Vector3 pos = startPos;
		Vector3 sca = new Vector3(1,1,1);
		Matrix4x4 matrix = Matrix4x4.TRS(pos, rot, sca);
		pathPos.x = _speed * _timer;
		pathPos.y = _timer * initVel.y - _timer * _timer * 1250/2;
		pathPos.z = 0;
		return matrix.MultiplyPoint(pathPos);
	}
}
