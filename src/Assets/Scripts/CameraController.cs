// The main camera: moves between the menus' places and the game, follows the player's ship in a run, builds the run's stage,
// background and daytime, shakes, blocks taps (a blocking CustomButton in front of the camera) and shows the dark BGFade behind panels.
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraController : MonoBehaviour
{
	[System.NonSerialized]
	private static CameraController instance;

	public Transform[] menuTargets;		// optional camera place of each Menu (Game, Base, Title, StoryModeMenu)
	public GameObject[] stages;			// stage prefab per background index (StageManager with one Background per DayTime)
	public GameObject[] backgrounds;	// background objects, one active per background index
	public GameObject cloud;			// cloud background of the endless bonus sequence
	public BGFade fadePrefab;			// optional: a plain dark sprite with a collider is made when unset
	public CustomButton blocker;		// CustomButton with block = true, between the camera and the menus
	public Transform left;				// ends of the looping buildings (StageManager)
	public Transform right;
	public Transform left2;
	public Transform right2;

	GameObject curStage;
	bool following;
	float followOffset;
	float shakeAmount;
	float shakeTime;
	Vector3 shakeOffset;

	public static CameraController Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(CameraController)) as CameraController;
		return instance;
	}

	public virtual void MoveToMenu(Menu _menu)
	{
		following = false;
		Transform target = MenuTarget(_menu);
		if (target != null)
			SetXY(target.position);
	}

	// the scene's place for the menu, else the menu's own cameraTarget (the player's ship for the game)
	Transform MenuTarget(Menu _menu)
	{
		int i = (int)_menu;
		if (menuTargets != null && i < menuTargets.Length && menuTargets[i] != null)
			return menuTargets[i];
		MenuSystem ms = MenuSystem.Instance();
		if (_menu == Menu.Game || ms == null)
		{
			PlayerController player = PlayerController.Instance();
			return player != null ? player.transform : null;
		}
		GameMenu menu = _menu == Menu.Title ? ms.titleMenu : _menu == Menu.Base ? (GameMenu)ms.readyMenu : ms.storyModeMenu;
		return menu != null ? menu.cameraTarget : null;
	}

	public virtual void MoveToTarget(Vector3 _pos)
	{
		following = false;
		iTween.MoveTo(gameObject, iTween.Hash("x", _pos.x, "y", _pos.y, "time", 1f));
	}

	void SetXY(Vector3 _pos)
	{
		transform.position = new Vector3(_pos.x, _pos.y, transform.position.z);
	}

	public virtual void FollowPlayer()
	{
		PlayerController player = PlayerController.Instance();
		if (player == null)
			return;
		following = true;
		followOffset = transform.position.x - player.transform.position.x;
	}

	public virtual void SetStage(int _index)
	{
		DestroyStage();
		if (stages == null || _index < 0 || _index >= stages.Length || stages[_index] == null)
			return;
		curStage = Instantiate(stages[_index], new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity) as GameObject;
	}

	public virtual void DestroyStage()
	{
		if (curStage != null)
			Destroy(curStage);
		curStage = null;
	}

	public virtual void SetBackground(int _index)
	{
		if (backgrounds != null)
			for (int i = 0; i < backgrounds.Length; i++)
				if (backgrounds[i] != null)
					backgrounds[i].SetActive(i == _index);
	}

	public virtual void SetDayTime(DayTime _time)
	{
		if (curStage == null)
			return;
		StageManager stage = curStage.GetComponent(typeof(StageManager)) as StageManager;
		if (stage == null || stage.bg == null)
			return;
		for (int i = 0; i < stage.bg.Length; i++)
			if (stage.bg[i] != null && stage.bg[i].bg != null)
				foreach (GameObject go in stage.bg[i].bg)
					if (go != null)
						go.SetActive(i == (int)_time);
	}

	public virtual void CloudBackground()
	{
		if (cloud != null)
			cloud.SetActive(true);
		if (curStage != null)
			curStage.SetActive(false);
		SetBackground(-1);
	}

	public virtual void CloudToBackground(int _background, int _bgm)
	{
		if (cloud != null)
			cloud.SetActive(false);
		SetStage(_background);
		SetBackground(_background);
		SetDayTime(EnemyManager.Instance().GetCurLevel().dayTime);
		GameManager gm = GameManager.Instance();
		gm.gameBGM = EnemyManager.Instance().GetBgm(_bgm);
		gm.bgm.clip = gm.gameBGM;
		gm.bgm.Play();
	}

	public virtual void ShakeCamera(float _amount, float _time)
	{
		shakeAmount = _amount;
		shakeTime = _time;
	}

	public virtual void StopShakeCamera()
	{
		shakeTime = 0;
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
	}

	public virtual void Block()
	{
		if (blocker != null)
			blocker.gameObject.SetActive(true);
	}

	public virtual void RemoveBlock()
	{
		if (blocker != null)
			blocker.gameObject.SetActive(false);
	}

	public virtual BGFade ShowFade(float _z)
	{
		Vector3 pos = new Vector3(transform.position.x, transform.position.y, _z);
		BGFade fade;
		if (fadePrefab != null)
			fade = (Instantiate(fadePrefab.gameObject, pos, Quaternion.identity) as GameObject).GetComponent(typeof(BGFade)) as BGFade;
		else
		{
			GameObject go = new GameObject("BGFade");
			go.transform.position = pos;
			go.AddComponent(typeof(BoxCollider));
			fade = go.AddComponent(typeof(BGFade)) as BGFade;
			fade.fade = go.AddComponent(typeof(exSprite)) as exSprite;
		}
		fade.gameObject.SetActive(true);
		fade.Show(_z);
		return fade;
	}

	public virtual void Reset()
	{
		StopShakeCamera();
		following = false;
		if (cloud != null)
			cloud.SetActive(false);
	}

	// puts the looping building layers of the stage back where they started
	public virtual void ResetLayers()
	{
		if (curStage == null)
			return;
		foreach (Component c in curStage.GetComponentsInChildren(typeof(BuildingLoop)))
		{
			BuildingLoop layer = c as BuildingLoop;
			if (layer.myTransform != null)
				layer.Reset();
		}
	}

	public virtual void LateUpdate()
	{
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
		if (following)
		{
			PlayerController player = PlayerController.Instance();
			if (player != null)
				transform.position = new Vector3(player.transform.position.x + followOffset, transform.position.y, transform.position.z);
		}
		if (shakeTime > 0)
		{
			shakeTime -= TimerController.deltaTime;
			shakeOffset = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
			transform.position += shakeOffset;
		}
	}
}
