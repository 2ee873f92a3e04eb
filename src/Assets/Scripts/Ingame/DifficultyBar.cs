/*
 * Runs a vertical slider that sets the current stage's difficulty on a 0 to 5 scale from the
 * handle's local y between from and to. While the button is held, Update moves the handle to the
 * pointer's height, clamps it, and calls UpdateBar. UpdateBar writes the difficulty back to the
 * stage and redraws the bar's size, colour and label. Tapping slides the label into view, and
 * releasing slides it back and saves the database.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class DifficultyBar : MonoBehaviour
{
	public exSprite bar;
	public CustomButton btn;
	public float from;
	public float to;
	public exSpriteFont TextDifficulty;
	private Database data;
	private AudioManager am;
	public Vector3 prevPos;
	public ShipBoard shipBoard;
	private EnemyManager em;
	
	private bool initialised;
	
	public virtual void Awake()
	{
		Initialise();
	}
	
	public virtual void Initialise()
	{
		// Guard so that ChangedLanguage, which can run before Awake, does not repeat the singleton
		// lookups.
		if(initialised) return;
		
		data = Database.Instance();
		am = AudioManager.Instance();
		em = EnemyManager.Instance();
		
		initialised = true;
	}
	
	public virtual void Start()
	{
		btn.tapFunc = new CallableAction(ShowText);
		btn.releaseFunc = new CallableAction(HideText);
	}
	
	public virtual void UpdatePos()
	{
		// difficulty/5 maps 0..5 onto 0..1, so difficulty 2.5 puts the handle halfway between from
		// and to; Mathf.Lerp clamps, so values above 5 land at to.
		var y = Mathf.Lerp(from,to,data.GetCurStage().difficulty/5);
		var pos = btn.transform.localPosition;
		pos.y = y;
		btn.transform.localPosition = pos;
		UpdateBar();
	}
	
	public virtual void UpdateBar()
	{
		// The handle position is what drives the stage difficulty, so UpdatePos round-trips
		// through it; InverseLerp clamps z to 0..1.
		var z = Mathf.InverseLerp(from,to,btn.transform.localPosition.y);
		var dif = 5 * z;
		data.GetCurStage().difficulty = dif;
		// Bar height runs from 5 to 285, so z = 0.5 gives 145.
		var height = Mathf.Lerp(5,285,z);
		var scale = bar.scale;
		scale.y = height;
		bar.scale = scale;
		
		// The first half blends green to yellow and the second half yellow to red, so z = 0.75
		// sits halfway between yellow and red.
		if(z < 0.5f)
		{
			bar.color = Color.Lerp(Color.green,Color.yellow,z*2);
		}
		else
		{
			bar.color = Color.Lerp(Color.yellow,Color.red,(z-0.5f)*2);
		}
		
		// The thresholds are strict, so dif exactly 2 still reads Easy and only dif above 4 reads
		// Hell.
		var dificulName = Language.Get("DIFFICULTY_CASUAL","Menu");
		if(dif > 1) dificulName = Language.Get("DIFFICULTY_EASY","Menu");
		if(dif > 2) dificulName = Language.Get("DIFFICULTY_NORMAL","Menu");
		if(dif > 3) dificulName = Language.Get("DIFFICULTY_HARDCORE","Menu");
		if(dif > 4) dificulName = Language.Get("DIFFICULTY_HELL","Menu");
		
		// The bonus shown is half the difficulty as a percentage, so dif 3 gives 1.5 and prints as
		// about 150% (culture formatting).
		var str = (dif * 0.5f).ToString("p0");
		
		TextDifficulty.text = dificulName + "\n+" + str;
	}
	
	public virtual void ShowText()
	{
		iTween.MoveTo(TextDifficulty.gameObject,iTween.Hash("x",-110,"islocal",true,"time",0.5f));
	}
	
	public virtual void HideText()
	{
		iTween.MoveTo(TextDifficulty.gameObject,iTween.Hash("x",45,"islocal",true,"time",0.5f));
		// Saving on release persists the difficulty that UpdateBar wrote during the drag.
		data.Save();
	}
	
	public virtual void Update()
	{
		if(btn.stage == 1)
		{
			// Only the pointer's y is taken; it is applied in world space, then clamped in local
			// space because from and to are local values.
			var p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var worldPos = btn.transform.position;
			worldPos.y = p.y;
			btn.transform.position = worldPos;
			var y = Mathf.Clamp(btn.transform.localPosition.y,from,to);
			var localPos = btn.transform.localPosition;
			localPos.y = y;
			btn.transform.localPosition = localPos;
			
			// The sound and the refresh happen only on frames where the pointer's world point has
			// moved.
			if(prevPos != p)
			{
				am.PlaySound(am.dong);
				UpdateBar();
			}
			
			prevPos = p;
		}
	}
	
	/// <summary>
	/// Relabels the bar in the new language; Initialise is needed because data may not be set yet.
	/// </summary>
	public virtual void ChangedLanguage(LanguageCode _code)
	{
		if(!initialised) Initialise();
		UpdateBar();
	}
	
	public virtual void Main(){}
}
