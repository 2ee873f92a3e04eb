/*
 * Drives a loading screen. After a short delay it starts an asynchronous load of the Game scene
 * and moves a ship sprite across the screen while a label shows the percentage. In additive mode
 * it keeps itself alive until the new scene's ConfigHelper reports loaded, then fades out and
 * destroys its own object. The test flag replaces the real load with a simulated rise in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

[Serializable]
public class LevelLoadManager : MonoBehaviour {

	
	public bool isLoading;
	public float loadProgress;
	public int loadCounter;
	public string levelToLoad;
	/// <summary>
	/// Seconds Update waits before starting the load; loadDelayTimer counts up toward it.
	/// </summary>
	public float loadDelayDuration = 2f;
	public float loadDelayTimer;
	public bool testLoad;
	public string testLoadLevel;

	public bool test;
	public exSpriteFont tProgress;
	public exSprite ship;
	public float start;
	public float end;
	public Camera cam;

	public GameObject global;
	public GameObject chinese;
	public bool addLoad;

	public void  Awake (){
		global.SetActive(true);
		chinese.SetActive(false);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void  Start (){
		// Viewport x values -0.1 and 1.3 lie outside the visible 0..1 range, so the ship starts
		// off the left edge and its full-progress position is past the right edge.
		Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(-0.1f, 0, Camera.main.nearClipPlane));
		Vector3 bottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1.3f, 0, Camera.main.nearClipPlane));
		start = topLeft.x;
		end = bottomRight.x;
		ship.transform.position = new Vector3(start, ship.transform.position.y, ship.transform.position.z);
		if (test)
			loadProgress = 0;
	}

	public void  Update (){
		if (!isLoading)
		{
			if (loadDelayTimer > loadDelayDuration)
			{
				// Set before starting the coroutine so the load starts only once.
				isLoading = true;
				StartCoroutine(ToLoadLevel("Game"));
			}
			else
			{
				loadDelayTimer += Time.deltaTime;
			}
		}
		else
		{
			if (test)
				loadProgress += 0.1f * Time.deltaTime;

			float tp = Mathf.Lerp(start, end, loadProgress);

			// Each frame the ship covers 2*deltaTime of the remaining gap, so it eases toward the
			// target instead of jumping; at 30 fps that is about a fifteenth of the gap per frame.
			ship.transform.position = new Vector3(ship.transform.position.x + (tp - ship.transform.position.x) * Time.deltaTime * 2, ship.transform.position.y, ship.transform.position.z);

			// The "p0" format shows progress as a whole percentage, e.g. 0.5 becomes 50 %.
			tProgress.text = loadProgress.ToString("p0");
		}
	}

	/// <summary>
	/// Loads the Game scene synchronously, with no progress display.
	/// </summary>
	public void  LoadGame (){
		Stats.Analytics.LogEvent("LoadGame");
		Application.LoadLevel("Game");
	}

	public IEnumerator ToLoadLevel (string _level){
		if(test)
			yield break;

		AsyncOperation ao = null;
		if(addLoad) {
			ao = Application.LoadLevelAdditiveAsync (_level);
			// Holding activation keeps the additive scene from starting until this screen is ready
			// to hand over.
			ao.allowSceneActivation = false;
		} else {
			ao = Application.LoadLevelAsync (_level);
		}
		while (!ao.isDone)
		{
			// Unity reports at most 0.9 while activation is held. The 0.1 offset lets progress
			// reach 1 so the break below ends the loop; in the additive case isDone would
			// otherwise never become true.
			loadProgress = ao.progress + 0.1f;
			tProgress.text = loadProgress.ToString("p0");
			loadCounter++;
			if (loadCounter > 5)
				loadCounter = 0;

			if (loadProgress >= 1)
			{
				break;
			}
			yield return null;
		}

		tProgress.text = "LOADING...";

		if(addLoad) {
			ao.allowSceneActivation = true;
			tProgress.text = "LOADING SCENE...";
			// Waits first for the new scene's ConfigHelper to exist, then for it to finish
			// loading.
			while (ConfigHelper.Instance () == null)
				yield return null;
			while (!ConfigHelper.Instance ().loaded)
				yield return null;
			tProgress.text = "GAME LOADED";

			// Passes the fade this object and the name of UnloadCurrent, which destroys the
			// loader.
			CameraFade.Instance ().FadeTo (gameObject, "UnloadCurrent");	
		} else {
			ao.allowSceneActivation = true;
		}
	}

	public void  UnloadCurrent (){
		GameObject.Destroy(gameObject);
	}

}
