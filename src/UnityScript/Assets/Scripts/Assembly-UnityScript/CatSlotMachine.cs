/*
 * Runs a swipe minigame for drawing a cat. Stage 1 waits for a press, stage 2 measures the swipe,
 * stage 4 ends play, and stage 0 marks the machine dropped. SlotCat starts a round and brings the
 * machine forward to z -100. Type 0 ends after one hit through NormalFace, while types 1 and 2 run
 * a 10-second timer in Update that ends the round when it expires. GetCat and Drop return the
 * machine to z 0.
 */
using Boo.Lang.Runtime;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CatSlotMachine : MonoBehaviour {
	private int stage;

	public UnityEngine.Vector3 startPos;

	public float timeOnScreen;

	public int slotType;

	public exSpriteAnimation catHead;

	public AudioClip normalClip;

	public AudioClip advanceClip;

	private BGFade bgFade;

	private AudioManager am;

	public int count;

	public int distCount;

	public float duration = 10f;

	public float timer;

	public exSpriteFont tHit;

	public HPbar timerBar;

	public exSpriteFont tTip;

	public virtual void Awake()
	{
		am = AudioManager.Instance();
	}

	public virtual void SlotCat(int _type)
	{
		count = 0;
		timer = 0f;
		stage = 1;
		slotType = _type;
		if (_type == 0)
		{
			distCount = 1;
		}
		else
		{
			duration = 10f;
			distCount = 10;
			timerBar.transform.parent.gameObject.SetActive(true);
		}
		int targetZ = -100;
		Vector3 localPosition = transform.parent.localPosition;
		localPosition.z = targetZ;
		transform.parent.localPosition = localPosition;
		bgFade = CameraController.Instance().ShowFade(transform.position.z + 5f);
		tTip.gameObject.SetActive(true);
		tTip.text = Language.Get("SlotCatTip", "Tip");
	}

	public virtual void GetCat()
	{
		MenuSystem.Instance().catSlotMenu.GetCat();
		int targetZ = 0;
		Vector3 localPosition = transform.parent.localPosition;
		localPosition.z = targetZ;
		transform.parent.localPosition = localPosition;
	}

	/// <summary>
	/// Counts a hit and slides the HIT label from x 1200 to 400 in 0.3 s, then back after a 2 s
	/// delay. Stopping earlier tweens first lets a quick new hit restart the motion.
	/// </summary>
	public virtual void AddCount()
	{
		count++;
		tHit.text = string.Format("HIT x{0}", count);
		int startX = 1200;
		Vector3 localPosition = tHit.transform.localPosition;
		localPosition.x = startX;
		tHit.transform.localPosition = localPosition;
		iTween.Stop(tHit.gameObject);
		iTween.MoveTo(tHit.gameObject, iTween.Hash(new object[6]
		{
			"islocal",
			true,
			"time",
			0.3f,
			"x",
			400
		}));
		iTween.MoveTo(tHit.gameObject, iTween.Hash(new object[8]
		{
			"islocal",
			true,
			"time",
			0.5f,
			"x",
			1200,
			"delay",
			2
		}));
	}

	public virtual void NormalFace()
	{
		AddCount();
		int scaleX = 1;
		Vector3 localScale = transform.parent.localScale;
		localScale.x = scaleX;
		transform.parent.localScale = localScale;
		catHead.SetFrame("CatSlotMachine", 0);
		stage = 1;
		// In type 0 the first hit reaches distCount 1, which plays the rise animation and moves to
		// stage 4.
		if (slotType == 0 && count >= distCount)
		{
			stage = 4;
			gameObject.animation.Play("CatSlotMachineUp");
			tTip.gameObject.SetActive(false);
		}
	}

	public virtual void Drop()
	{
		stage = 0;
		gameObject.animation.Play("CatSlotMachineDrop");
		int targetZ = 0;
		Vector3 localPosition = transform.parent.localPosition;
		localPosition.z = targetZ;
		transform.parent.localPosition = localPosition;
		if (bgFade != null)
		{
			bgFade.Hide();
		}
	}

	public virtual void Update()
	{
		if (stage == 1)
		{
			if (Input.GetMouseButtonDown(0))
			{
				startPos = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, UnityEngine.Camera.main.nearClipPlane));
				stage = 2;
				timeOnScreen = 0f;
			}
		}
		else if (stage == 2)
		{
			timeOnScreen += TimerController.deltaTime;
			if (Input.GetMouseButtonUp(0))
			{
				Vector3 endPos = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, UnityEngine.Camera.main.nearClipPlane));
				// Speed is horizontal world distance per second, positive when the pointer moved
				// toward lower x. For example, 600 units in 0.1 s gives 6000: above the 3000
				// needed for a hit, but below the 10000 needed for the strong face.
				float deltaX = startPos.x - endPos.x;
				float swipeSpeed = deltaX / timeOnScreen;
				if (!(Mathf.Abs(swipeSpeed) <= 3000f))
				{
					catHead.SetFrame("CatSlotMachine", 0);
					AddCount();
					// Swipe direction flips the parent: a positive speed keeps scale x at 1, and
					// any other speed sets -1.
					if (!(swipeSpeed <= 0f))
					{
						int scaleX = 1;
						Vector3 localScale = transform.parent.localScale;
						localScale.x = scaleX;
						transform.parent.localScale = localScale;
					}
					else
					{
						int scaleX = -1;
						Vector3 localScale = transform.parent.localScale;
						localScale.x = scaleX;
						transform.parent.localScale = localScale;
					}
					stage = 1;
					if (!(Mathf.Abs(swipeSpeed) <= 10000f))
					{
						catHead.SetFrame("CatSlotMachine", 2);
						am.PlaySFX(advanceClip);
						am.PlaySFX(am.catAngry[1]);
					}
					else
					{
						catHead.SetFrame("CatSlotMachine", 1);
						am.PlaySFX(normalClip);
						am.PlaySFX(am.catAngry[2]);
					}
					gameObject.animation.Stop();
					gameObject.animation.Play("CatSlotMachine1");
				}
				else
				{
					stage = 1;
				}
			}
		}
		// Timed types count down in every active stage, and the bar shows the remaining share;
		// after 5 of 10 seconds it reads 0.5.
		if (stage != 0 && stage != 4 && (slotType == 1 || slotType == 2))
		{
			if (!(timer >= duration))
			{
				timer += TimerController.deltaTime;
				timerBar.SetValue(1f - (timer / duration));
			}
			else
			{
				// On timeout the bar hides, the head resets and the rise animation plays.
				timerBar.transform.parent.gameObject.SetActive(false);
				catHead.SetFrame("CatSlotMachine", 0);
				stage = 4;
				int scaleX = 1;
				Vector3 localScale = transform.parent.localScale;
				localScale.x = scaleX;
				transform.parent.localScale = localScale;
				gameObject.animation.Play("CatSlotMachineUp");
				tTip.gameObject.SetActive(false);
			}
		}
	}
}
