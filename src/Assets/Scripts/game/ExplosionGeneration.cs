/*
 * Plays a timed chain of explosions. Every interval seconds it spawns boom at a random point
 * within radius of itself, plays explosionSFX and decrements count. When count reaches zero it
 * plays bigExplosionSFX, optionally flashes the camera, and destroys or deactivates itself. Reset
 * restores the starting count so a deactivated generator can be reused.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionGenerator : MonoBehaviour
{
	public GameObject boom;
	public float interval=0.6f;
	public float toggle;
	public int count=10;
	public int radius=150;
	public CameraFade cameraFade;
	public bool lightening;
	public exSprite flash;
	public int originCount;
	public AudioClip explosionSFX;
	public AudioClip bigExplosionSFX;
	public AudioManager am;
	public bool shake;
	public CameraController cc;
	public bool autoDestroy = true;
	public bool alive = true;
	
	
	public virtual void Awake()
	{
		cameraFade = Camera.main.GetComponent(typeof(CameraFade)) as CameraFade;
		cc = Camera.main.GetComponent(typeof(CameraController)) as CameraController;
		am = GameObject.Find("AudioManager").GetComponent(typeof(AudioManager)) as AudioManager;
	}
	
	public virtual void Start(){
		originCount = count;
		// The shake covers the whole sequence: interval 0.6 and count 10 gives 6 seconds.
		if(shake)cc.ShakeCamera(5, interval*count);
	}
	public virtual void Update()
	{
		
		if(count>0)
		{
			if(toggle<interval)
			{
				toggle+=TimerController.deltaTime;
			}
			else
			{
				toggle = 0;
				if(flash!=null)flash.color = Color.black;
				am.PlaySFX(explosionSFX);
				GenerateBoom();
				count--;
			}
		}
		else
		{
			if(lightening)cameraFade.Lightening(0.5f);
			am.PlaySFX(bigExplosionSFX);
			if(autoDestroy)Destroy(gameObject);
			else gameObject.SetActive(false);
			alive = false;
		}
	}
	
	public virtual void Reset(){count = originCount;alive = true;}
	
	public virtual void GenerateBoom()
	{
		// Both Random.Range calls take ints, so r is a whole number from 0 to radius-1 and theta a
		// whole degree from 0 to 359.
		float r = Random.Range(0,radius);
		
		Vector3 startPos = new Vector3();
		float theta = Random.Range(0,360);
		startPos.x = transform.position.x + r*Mathf.Cos(theta*Mathf.Deg2Rad);
		startPos.y = transform.position.y + r*Mathf.Sin(theta*Mathf.Deg2Rad);
		startPos.z = transform.position.z;

		Instantiate(boom, startPos, Quaternion.identity);
	}
	
	public virtual void Main(){}
}
