/*
 * Moves a rainbow sprite horizontally at speed and shrinks its height linearly from height to 0
 * across lifeTime. Once life passes lifeTime, the object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class RainbowLine : MonoBehaviour {

	public float speed ;
	public float life ;
	
	public float lifeTime  = 1;

	public exSprite exsprite;
	
	public float height = 100;
	public float width = 50;
	
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	public virtual void SetColor(Color _col) {
		exsprite.color = _col;
	}
	
	/// <summary>
	/// Stores the size so Update can shrink from the set height.
	/// </summary>
	public virtual void SetSize(float _width, float _height) {
		width = _width;
		height = _height;
		
		exsprite.scale = new Vector2(width, exsprite.scale.y);
		exsprite.scale = new Vector2(exsprite.scale.x, height);

	}
	
	// Update is called once per frame
	public virtual void Update () {
		life += TimerController.deltaTime;
		
		if(life > lifeTime) {
			// Destroy takes effect at the end of the frame, so the movement and scaling below
			// still run once more.
			Destroy(gameObject);
		}
		
		
		float x = transform.position.x + speed * TimerController.deltaTime;
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		
		
		exsprite.scale = new Vector2(exsprite.scale.x, Mathf.Lerp(height,0,life/lifeTime));
	}
}
