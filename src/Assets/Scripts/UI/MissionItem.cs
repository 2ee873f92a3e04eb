/*
 * Shows one mission row. SetMissionText fills the description, reward, grade tint, star and
 * progress from a MissionDetail, and must run first because the other methods read the stored
 * detail. For animated results, InitCount resets an uncleared row to zero. The CountMission
 * coroutine then counts progress up over about one second of TimerController time and plays the
 * clear effects when the mission is cleared in the level. UpdateRewardText decodes the JSON reward
 * into an icon and a count.
 */
using UnityEngine;
using UniParseJSON;
using System.Collections;
using Boo.Lang;
[System.Serializable]
public class MissionItem : MonoBehaviour
{
	public exSpriteFont tDescription;
	public GameObject progressObj;
	public HPbar progressBar;
	public exSpriteFont tProgress;
	public exSpriteFont tReward;
	public exSpriteAnimation grade;
	public GameObject clearObj;
	public exSprite storyStar;
	public exSprite rewardIcon;
	public CustomButton rewardBtn;
	private MissionDetail detail;
	private int stage;
	public float lerpValue;
	
	public void InitCount () 
	{
		if (!detail.IsClear ())
		{
			tProgress.text = string.Format("{0}/{1}", 0, detail.goal);
			if (clearObj != null)
				clearObj.SetActive (false);
			if (tReward != null)
				tReward.gameObject.SetActive (true);
			if (rewardIcon != null)
				rewardIcon.gameObject.SetActive (true);
			progressBar.SetValue (0);
		}
	}
	
	public IEnumerator CountMission() 
	{
		// Cleared missions and zero progress skip the count, leaving whatever SetMissionText or
		// InitCount showed.
		if (detail.IsClear() || detail.progress == 0) 
		{
			yield break;
		}
		else
		{
			if(storyStar != null)
				MenuSpriteManager.Instance().SetSprite(storyStar, "Level_Star_1");
			if (clearObj != null)
				clearObj.SetActive (false);
			if (tReward != null)
				tReward.gameObject.SetActive (true);
			if (rewardIcon != null)
				rewardIcon.gameObject.SetActive (true);
	
			float lerpValue = 0f;
			AudioManager am = AudioManager.Instance();
			// The bar uses progress clamped to goal, while the text uses raw progress. With
			// progress 7 of 10 at lerpValue 0.5, the text reads 3/10 and the bar shows 0.35.
			float progress = Mathf.Clamp(detail.progress, 0, detail.goal);
			
			while(lerpValue < 1f)
			{
				lerpValue += TimerController.deltaTime;
				// The sound plays on every frame of the count.
				am.PlaySound(am.dong);
				
				tProgress.text = string.Format("{0}/{1}", Mathf.Floor(detail.progress * lerpValue), detail.goal);
				progressBar.SetValue(progress * lerpValue / detail.goal);
				
				yield return new WaitForEndOfFrame();
			}
			// The loop can overshoot 1, so the final value is set exactly.
			lerpValue = 1f;
			
			tProgress.text = string.Format("{0}/{1}", Mathf.Floor(detail.progress * lerpValue), detail.goal);
			progressBar.SetValue(progress * lerpValue / detail.goal);
			
			
			if (detail.IsClearInLevel ())
			{
				DailyMissionManager.Instance().DailyMissionCheck_FinishAnyStageMission();
				
				if (grade != null)
					(grade.GetComponent (typeof(exSprite)) as exSprite).color = Color.white;
				
                am.PlaySFX(am.rankUp);
				if (rewardIcon != null)
					iTween.ScaleFrom(rewardIcon.gameObject, iTween.Hash("x", 2, "y", 2, "time", 0.3f, "easeType", iTween.EaseType.spring));
				
				// The reward and clear marks appear 0.5 s after the rank-up sound, while the
				// reward icon scales back from double size.
				yield return new WaitForSeconds(0.5f);
				if (tReward != null)
					tReward.gameObject.SetActive (true);
				if (rewardIcon != null)
					rewardIcon.gameObject.SetActive (true);
				
				if (clearObj != null)
					clearObj.SetActive (true);

				if(storyStar != null)
					MenuSpriteManager.Instance().SetSprite(storyStar, "Level_Star_2");
			}
			
		}
	}
	
	public void SetMissionText (MissionDetail _detail,bool _showProgress, int _grade) 
	{
		detail = _detail;
		MissionManager mm = MissionManager.Instance();
		tDescription.text = mm.GetMissionDescription(_detail);
		if(storyStar != null)
			MenuSpriteManager.Instance().SetSprite(storyStar, "Level_Star_1");
		if (tReward != null)
		{
			tReward.gameObject.SetActive (true);
			UpdateRewardText(_detail);
		}
		
		if (grade != null)
		{
			grade.SetFrame ("MissionGrade", _grade);
			grade.Pause();
			// Uncleared missions tint the grade black and hide the clear mark. Cleared ones tint
			// it white and show the clear mark in place of the reward.
			if (!_detail.IsClear ())
			{
				(grade.GetComponent (typeof(exSprite)) as exSprite).color = Color.black;
				clearObj.SetActive (false);
			}
			else 
			{
				(grade.GetComponent (typeof(exSprite)) as exSprite).color = Color.white;
				tReward.gameObject.SetActive(false);
				rewardIcon.gameObject.SetActive(false);
				clearObj.SetActive (true);
			}
		}
		if (!_detail.IsClear ())
		{
			if(storyStar != null)
				MenuSpriteManager.Instance().SetSprite(storyStar, "Level_Star_1");
		}
		else 
		{
			if(storyStar != null)
				MenuSpriteManager.Instance().SetSprite(storyStar, "Level_Star_2");
		}
		progressObj.SetActive(_showProgress);
		// A mission cleared in this level shows goal/goal and a full bar. Otherwise the text shows
		// raw progress and the bar shows the clamped ratio.
		if (_detail.IsClearInLevel())
		{
			tProgress.text = string.Format("{0}/{1}", _detail.goal, _detail.goal);
			progressBar.SetValue(1);
		}
		else
		{
			float progress = Mathf.Clamp(detail.progress, 0, detail.goal);
			tProgress.text = string.Format("{0}/{1}", _detail.progress, _detail.goal);
			progressBar.SetValue(progress * 1f / _detail.goal);
		}
	}
	
	private void UpdateRewardText(MissionDetail _detail)
	{
		string reward = _detail.reward;
		MenuSpriteManager sm = MenuSpriteManager.Instance();
		
		Hashtable hash = null;
		
		// Without a reward icon nothing here changes, including the reward text.
		if (rewardIcon == null)
			return;
		
		rewardIcon.transform.localScale = new Vector3 (1f, 1f, 1);
		// Keys are checked in the order exp, coins, fish, cookies, item, so only the first one
		// present is shown: {"coins":50,"exp":10} shows x10 with the exp icon.
		if(reward != string.Empty)
		{
			hash = (Hashtable)JSONHelper.JsonDecode(reward);
			rewardIcon.gameObject.SetActive(true);
			
			if(hash.ContainsKey("exp")) 
			{
				sm.SetSprite(rewardIcon, "UI_Exp");
				tReward.text = string.Format("x{0}", hash["exp"]);
			}
			else if(hash.ContainsKey("coins")) 
			{
				sm.SetSprite(rewardIcon, "UI_Coin");
				tReward.text = string.Format("x{0}", hash["coins"]);
			}
			else if(hash.ContainsKey("fish")) 
			{
				sm.SetSprite(rewardIcon, "UI_Fish");
				tReward.text = string.Format("x{0}", hash["fish"]);
			}
			else if(hash.ContainsKey("cookies")) 
			{
				sm.SetSprite(rewardIcon, "UI_Heart");
				tReward.text = string.Format("x{0}", hash["cookies"]);
			}
			else if(hash.ContainsKey("item")) 
			{
				ItemData item = Database.Instance().GetItemData((string)hash["item"]);
				rewardIcon.SetSprite(item.graphics.atlas, item.graphics.index, true);
				// Item icons come from the item's own atlas and are drawn at half scale.
				rewardIcon.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
				if(rewardBtn != null)
				{
					rewardBtn.releaseFunc = ShowFloatingWindowFunc(string.Format("{0}\n{1}",
					                                                             Language.Get(item.id, "Item"),
					                                                             Language.Get(item.id + "_Desc", "Item")));
				}
				
				// A missing num shows x1.
				if(hash.ContainsKey("num"))
					tReward.text = string.Format("x{0}", hash["num"]);
				else
					tReward.text = string.Format("x{0}", 1);
			}
		}
		else
		{
			rewardIcon.gameObject.SetActive(false);
			tReward.text = string.Empty;
		}
	}
	
	public ICallable ShowFloatingWindowFunc(string _text)
	{
		string text = _text;
		// The text is captured now. rewardIcon is checked when the button fires, and the window
		// opens offset (-50, 50) from it.
		return new CallableAction(()=>{
			if(rewardIcon != null)
				MenuSystem.Instance().ShowFloatingWindow(text, rewardIcon.transform, new Vector3(-50, 50, 0));
		});
	}
	
}
