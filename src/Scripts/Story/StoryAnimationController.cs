/*
 * Plays the intro story as a timed sequence of legacy Animation clips. It moves the camera to this
 * object and puts every cutscene object into a known state. It then swaps which cat, king, enemy
 * and UFO objects are active, waiting between steps. About 22.5 seconds after it starts, it shows
 * the explosion, shakes the camera and hides the title menu.
 */
using System;
using System.Collections;
using UnityEngine;
		
[Serializable]
public class StoryAnimationController : MonoBehaviour
{
	public GameObject catBody1;
	public GameObject catBody2;
	public GameObject catBody3;
	public GameObject catBody3_2;
	public GameObject king2;
	public GameObject enemy2_2;
	public GameObject enemy3;
	public GameObject ufo;
	public GameObject boom;

	/// <summary>
	/// An iterator coroutine, so it does nothing unless run with StartCoroutine. Each yield pauses
	/// for the given seconds.
	/// </summary>
	public virtual IEnumerator PlayStroy()
	{
		var cc = CameraController.Instance();
		var am = AudioManager.Instance();
		
		CameraController.Instance().MoveToTarget(transform.position);
		gameObject.SetActive(true);
		// Every part is set on or off first, so a replay starts from the same frame whatever the
		// last run left active.
		catBody1.SetActive (true);
		catBody2.SetActive (false);
		catBody3.SetActive (false);
		catBody3_2.SetActive (false);
		king2.SetActive (false);
		enemy2_2.SetActive (false);
		enemy3.SetActive (false);
		ufo.SetActive (false);
		boom.SetActive (false);
		
		// The animation shortcut needs an Animation component holding the named clip on each
		// object.
		catBody1.animation.Play("cat_cut1-3");
		yield return new WaitForSeconds(2);
		
		ufo.SetActive (true);
		ufo.animation.Play("UFO_cut2");
		yield return new WaitForSeconds(5);
		
		king2.SetActive (true);
		king2.animation.Play ("king_cut3");
		yield return new WaitForSeconds(5.5f);

		// The cat body swaps from the first pose to the beaten pose on the same frame that the
		// beat sound and a short shake fire.
		catBody1.SetActive (false);
		catBody2.SetActive (true);
		king2.SetActive (false);
		
		am.PlaySFX(am.beatClip);
		CameraController.Instance().ShakeCamera(2,.5f);
		
		catBody2.animation.Play("cat_cut4");
		
		yield return new WaitForSeconds(2);
		
		catBody2.SetActive (false);
		catBody3.SetActive (true);
		enemy2_2.SetActive (true);
		catBody3.animation.Play ("cat_cut5");
		enemy2_2.animation.Play("enemy_cut5");
		yield return new WaitForSeconds(1);
		
		enemy3.SetActive (true);
		enemy3.animation.Play ("enemy_cut6");
		yield return new WaitForSeconds(1);
		
		catBody3.SetActive (false);
		catBody3_2.SetActive (true);
		catBody3_2.animation.Play ("cat_cut6");
		yield return new WaitForSeconds(6);
		
		catBody3_2.SetActive (false);
		
		boom.SetActive (true);
		// The coroutine ends right after starting the explosion clip, so the title menu hides
		// while the boom is still playing.
		CameraController.Instance().ShakeCamera(5,3);
		boom.animation.Play ("storyboom_cut7");
		
		((GameMenu)MenuSystem.Instance().titleMenu).HideMenu();
		
	}
}
