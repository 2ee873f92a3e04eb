/*
 * Base for popup panels. ShowMenu activates the panel behind a background fade, plays a sound,
 * pops its scale and registers HideMenu as a back action, and HideMenu undoes this. ShowMenuOnly
 * and HideMenuOnly toggle only the fade and the sound, without changing activation or the back
 * action.
 */
using UnityEngine;

[System.Serializable]
public class BasePanel : MonoBehaviour
{
	protected AudioManager am;
	protected CameraController cc;
	protected BGFade bgFade;
	public CustomButton backBtn;
	
	public virtual void OnEnable () 
	{
		am = AudioManager.Instance();
		cc = CameraController.Instance();
	}
	
	public virtual void Start () 
	{
		if (backBtn != null)
		{
			// Wires the optional back button to the same HideMenu that ShowMenu registers for back
			// input.
			backBtn.releaseFunc = new CallableAction(HideMenu);
		}
	}
		
		
	
	public virtual void ShowMenu () 
	{
		if(bgFade != null)
			Destroy(bgFade);
		gameObject.SetActive(true);
		bgFade = cc.ShowFade(transform.position.z + 4);
		// Parenting the fade and then setting its local z to 4 keeps it just behind the panel as
		// the panel moves.
		bgFade.transform.parent = transform;
		bgFade.transform.localPosition = new Vector3(0,0,4);
		am = AudioManager.Instance();
		am.PlaySound(am.menuPull);
		Vector3 scale = transform.localScale;
		scale.x = 0.8f;
		scale.y = 0.8f;
		transform.localScale = scale;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
		InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
	}
	
	public void ShowMenuOnly()
	{
		if(bgFade != null)
			bgFade.Hide();
		bgFade = cc.ShowFade(transform.position.z + 4);
		am = AudioManager.Instance();
		am.PlaySound(am.menuPull);
	}
	
	public void HideMenuOnly () 
	{
		am = AudioManager.Instance();
		am.PlaySound(am.menuPush);
		if(bgFade != null)
			bgFade.Hide();
	}
	
	public virtual void HideMenu()
	{
		am = AudioManager.Instance();
		am.PlaySound(am.menuPush);
		if(bgFade != null)
			bgFade.Hide();
		InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
		gameObject.SetActive(false);
	}
	
}
