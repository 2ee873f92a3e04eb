/*
 * Drives the in-game HUD: buff indicators and timers, the fire and skill buttons, the armor bar
 * and the chest counter. Awake fills playerBuffs from the player. Its positions line up with the
 * buffIndicators, buffTimers and buffButtons arrays, so the same index addresses one buff across
 * all four. Update refreshes buff timers, button ready and cooldown state, and armor every frame.
 * OnGameStart binds the buttons, OnGameOver clears buff UI, and PlayerBuffOn and PlayerBuffOff are
 * called from outside as buffs change. OnChestAdd spawns the chest drop animation and updates the
 * counter.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InGameUI : MonoBehaviour {

	public exSpriteFont chestNumText;
	public GameObject	chestPrefab;
	
	public HPbar		armorBar;
	public GameObject	armorBarGameObject;
	
	public GameObject[] buffIndicators;
	public exSpriteFont[] buffTimers;
	public CustomButton[] buffButtons;
	
	public GameObject	buffInfo;
	public exSpriteFont buffInfoText;
	
	public SkillButton fireBtn;
	public SkillButton skillBtn;
	
	public WeaponSlot[] weaponSlots;
	///////Variables///////////
	GameObject chestGameObject;
	List<PlayerBuff> playerBuffs	= new List<PlayerBuff>();
	float buffInfoTimer;
	/// <summary>
	/// This is in seconds of game time, measured with TimerController.deltaTime in
	/// UpdatePlayerBuff.
	/// </summary>
	float buffInfoInterval			= 3f;
	
	EnemyManager em;
	PlayerController player;
	///////Functions///////////

	// Use this for initialization
	public virtual void Awake () {
		em				= EnemyManager.Instance();
		player			= PlayerController.Instance();
		// Add order fixes the index: attack-up is slot 0 and heal is slot 1 in every buff UI
		// array.
		playerBuffs.Add(player.attackUpBuff);
		playerBuffs.Add(player.healBuff);
	}
	
	public virtual void Start () {
		chestNumText.gameObject.SetActive(false);
		
		// The buff arrays need at least as many entries as playerBuffs, or these loops index past
		// their end.
		for(int i=0; i<playerBuffs.Count; i++)
		{
			buffIndicators[i].SetActive(false);
			buffButtons[i].releaseFunc = null;
		}
		
		buffInfo.SetActive(false);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		UpdatePlayerBuff();
		UpdateSkillButton();
		UpdateArmor();
	}
	
	public virtual void OnGameStart() {
		chestNumText.gameObject.SetActive(false);
		
		InitSkillButton();
	}
	
	public virtual void OnGameOver() {
		for(int i=0; i<playerBuffs.Count; i++)
		{
			buffIndicators[i].SetActive(false);
			buffButtons[i].releaseFunc = null;
		}
		
		buffInfo.SetActive(false);
	}
		
	public virtual void PlayerBuffOn(PlayerBuff _buff) {
		// i is declared outside the loop so it keeps the matching position after break.
		int i;
		for(i=0; i<playerBuffs.Count; i++)
		{
			if(playerBuffs[i] == _buff)
			{
				break;
			}
		}
		
		buffIndicators[i].SetActive(true);
		// The delegate captures i itself; i is not changed after the search, so the tap shows the
		// instruction for the buff found above.
		buffButtons[i].releaseFunc = new CallableAction(delegate { 
			MenuSystem.Instance().ShowFloatingWindow(Language.Get(playerBuffs[i].Instruction(), "Menu"), 
			                                         buffButtons[i].transform, new Vector3(600, -175, 0)); 
		});
	}
	
	public virtual void PlayerBuffOff(PlayerBuff _buff) {
		// Every matching entry is cleared and hidden, not only the first.
		for(int i=0; i<playerBuffs.Count; i++)
		{
			if(playerBuffs[i] == _buff)
			{
				buffButtons[i].releaseFunc = null;
				buffIndicators[i].SetActive(false);
			}
		}
	}
	
	
	
	public virtual void UpdatePlayerBuff() {
		// The info panel hides once buffInfoTimer reaches the 3-second interval.
		if(buffInfo.activeInHierarchy)
		{
			if(buffInfoTimer < buffInfoInterval)
			{
				buffInfoTimer += TimerController.deltaTime;
			}
			else
			{
				buffInfo.SetActive(false);
			}
		}
		
		for(int i=0; i<playerBuffs.Count; i++)
		{
			// Inactive buffs are skipped, so their timer text keeps whatever it last showed.
			if(playerBuffs[i] == null || !playerBuffs[i].IsOn())
				continue;
			float time 	= playerBuffs[i].TimeLeft();
			// Remaining seconds become minutes and zero-padded seconds: 125.7 gives 2 and 5, shown
			// as "2:05".
			int minute 	= Mathf.FloorToInt(time / 60);
			int second 	= Mathf.FloorToInt(time % 60);
			string sec;
			if(second < 10)
				sec		= "0" + second.ToString();
			else
				sec 	= second.ToString();
			
			buffTimers[i].text		= string.Format("{0}:{1}", minute.ToString(), sec);
		}
	}
	
	public virtual void OnChestAdd(Transform _enemyTransform) {
		// A chest still on screen from an earlier drop is removed and the counter refreshed before
		// the new one spawns.
		if(chestGameObject != null)
		{
			Destroy(chestGameObject);
			SetChestNum();
		}
		
		Vector3 pos	= _enemyTransform.position;
		// The chest is moved 100 units toward the camera on z so it draws in front of the enemy it
		// dropped from.
		pos.z -= 100;
		chestGameObject = Instantiate(chestPrefab, pos, Quaternion.identity) as GameObject;
		if(chestGameObject == null)
			return;
		
		DropChestAnimHandler dcah = chestGameObject.GetComponent(typeof(DropChestAnimHandler))
			as DropChestAnimHandler;
		if(dcah == null)
			return;
		// The handler is given the counter text's transform, so its animation can use where the
		// count is shown.
		dcah.SetTextTransform(chestNumText.transform);
	}
	
	void UpdateArmor()
	{
		// Armor becomes a 0 to 1 ratio: 30 of 120 gives 0.25.
		float armor	= player.ship.armor.Get() / player.ship.armor.GetMax(); 
		SetArmorValue(armor);
	}
	
	void SetArmorValue(float _value)
	{
		_value		= Mathf.Clamp(_value, 0f, 1f);
		// The whole bar is hidden at zero armor instead of drawing an empty bar.
		if(_value > 0)
		{
			armorBarGameObject.SetActive(true);
			armorBar.SetValue(_value);
		}
		else
		{
			armorBarGameObject.SetActive(false);
		}
	}
	
	void SetChestNum()
	{
		int chestCount		= ChestManager.Instance().GetLength();
		if(chestGameObject != null)
			Destroy(chestGameObject);
		if(chestCount == 0)
		{
			chestNumText.gameObject.SetActive(false);
		}
		else 
		{
			// The counter gets a short scale punch whenever a nonzero count is shown.
			iTween.PunchScale(chestNumText.gameObject, new Vector3(1.1f, 1.1f, 1f), 1f);
			chestNumText.gameObject.SetActive(true);
			chestNumText.text	= "x" + chestCount.ToString();
		}
	}
	
	void InitSkillButton()
	{
		fireBtn.releaseFunc		= new CallableAction(player.ship.FireWeapon);
		fireBtn.SetIcon(player.ship.fire.icon);
		
		// The skill button is hidden during the gameplay tutorial, in story mode, or when the ship
		// has no shield skill, in that order of checks.
		if(TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
			skillBtn.gameObject.SetActive(false);
		else if(EnemyManager.Instance().GetCurGameMode() == GameMode.Story)
			skillBtn.gameObject.SetActive(false);
		else if(player.ship.shield != null)
		{
			skillBtn.gameObject.SetActive(true);
			skillBtn.SetIcon(player.ship.shield.icon);
			skillBtn.releaseFunc	= new CallableAction(player.ship.FireSkill);
		}
		else
			skillBtn.gameObject.SetActive(false);
	}
	
	void UpdateSkillButton()
	{
		ShipSkill fire		= player.ship.fire;
		ShipSkill skill		= null;

		if (fire != null) {
			if (fire.Ready == true) {
				// The sound and enable happen only when the button was disabled, so the ready
				// sound plays once per cooldown, not every frame.
				if (fireBtn.alive == false)
				{
                    AudioManager.Instance().PlaySFX(PlayerController.Instance().readySound);
					fireBtn.SetEnabled(true);
				}
				// The item count is hidden while any tutorial is on.
				if (TutorialManager.Instance().tutorialOn)
					fireBtn.SetCount(false, 0);
				else
					fireBtn.SetCount(true, fire.ItemNum());
				fireBtn.SetCoolDown(false, 0);
			} else {
				if (fireBtn.alive == true)
					fireBtn.SetEnabled(false);
				// GetCDRate feeds the cooldown display while the skill is not ready.
				fireBtn.SetCoolDown(true, fire.GetCDRate());
			}
		}
		
		skill		= player.ship.shield;
		// The shield button follows the same ready and cooldown cycle, but always shows its count,
		// even in tutorials.
		if(skill != null)
		{
			if(skill.Ready == true)
			{
				if(skillBtn.alive == false)
				{
                    AudioManager.Instance().PlaySFX(PlayerController.Instance().readySound);
					skillBtn.SetEnabled(true);
				}
				skillBtn.SetCount(true, skill.ItemNum());

				skillBtn.SetCoolDown(false, 0);
			}
			else
			{
				if(skillBtn.alive == true)
					skillBtn.SetEnabled(false);
				skillBtn.SetCoolDown(true, skill.GetCDRate());
			}
			
		}
	}
}
