/*
 * Holds the player ship's health, skills and helper ships. Init must follow Awake: it always
 * creates the boost and armor skills, creates the shield and subships and starts item-triggered
 * skills only in the two endless modes, then levels the fire skill. Hurt lets active armor take
 * damage instead of HP, and Update maps the HP fraction to smoke and lightning effects. Die
 * switches the ship off; Reborn restores it and RebornFinish reopens its skills and subships.
 */
using UnityEngine;

[System.Serializable]
public class Ship : MonoBehaviour {
	public int id;
	public ShipData ship;
	
	public float HP = 0;
	public float maxHP = 0;
	
	public ParticleEmitter smoke;
	public ParticleEmitter lightning1;
	public ParticleEmitter lightning2;
	ColorFlash cf;
	
	public ShipSkill fire;
	public ShipSkill skill;
	public ShipSkill shield;
	public ShipSkill armorSkill;
	public ShipSkill boost;
	public Armor armor;
	
	// subship
	public Entity ent;
	public SubshipInfo[] subshipInfos;
	
	// combo ship
	public SecondaryShipPos comboshipPos;
	Subship[] subships;
	public ComboShip comboShip;
	
	/// <summary>
	/// While armor is on, the whole hit goes to it and HP is untouched. Returns false only when HP
	/// fell below zero, after clamping it to 0; 30 damage at HP 20 gives HP 0 and false.
	/// </summary>
	public bool Hurt (float _damage, HurtType _type){
		if(armor.isOn()){
			armor.Hurt(_damage);
		}
		else{
			if(cf != null)
				cf.Flash();
			HP -= _damage;
		}
		
		if(HP < 0){
			HP = 0;
			return false;
		}
		else{
			return true;
		}
	}
	
	public void DisableCollider (){
		if(collider != null)
			collider.enabled = false;
	}
	
	/// <summary>
	/// There is no upper clamp: HP 95 of 100 healed by 10 ends at 105, and nothing is added once HP
	/// reaches maxHP.
	/// </summary>
	public void Heal (float _point){
		if(HP < maxHP)
			HP += _point;
	}
	
	public void Awake (){
		var cfObject = GetComponent(typeof(ColorFlash));
		if(cfObject != null)
			cf = cfObject as ColorFlash;
		ent = GetComponent(typeof(Entity)) as Entity;
		armor = new Armor();
	}
	
	public void Start () {
	}
	
	public void Init (){
		// init skills
		var shipSkill = ShipSkillType.Shield;
		// Skill prefabs and levels are looked up by the ShipSkillType value cast to int.
		var shipSkillData = Database.Instance().shipSkills[(int)shipSkill];
		GameObject s;
		if(EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless ||
			EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless){
			s = Instantiate(shipSkillData.skillObj, 
				transform.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
			shield = s.GetComponent(typeof(ShipSkill)) as ShipSkill;
			shield.transform.parent = transform;
			shield.LevelUp(shipSkillData.level);
		}
		
		shipSkill = ShipSkillType.Boost;
		shipSkillData = Database.Instance().shipSkills[(int)shipSkill];
		s = Instantiate(shipSkillData.skillObj, 
			transform.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		boost = s.GetComponent(typeof(ShipSkill)) as ShipSkill;
		boost.transform.parent = transform;
		
		shipSkill = ShipSkillType.Armor;
		shipSkillData = Database.Instance().shipSkills[(int)shipSkill];
		s = Instantiate(shipSkillData.skillObj, 
			transform.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		armorSkill = s.GetComponent(typeof(ShipSkill)) as ShipSkill;
		armorSkill.transform.parent = transform;
		
		// fire is not created here, so it must already be assigned; it is levelled to the ship
		// data's damage level.
		fire.LevelUp(ship.levelDamage);
		ent.alive = true;
		
		if(EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless ||
			EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless){
			InitSubship();
			// In endless modes, items already used in the level start the armor and boost skills
			// at once.
			if(ItemManager.Instance().itemsUsedInLevel.Contains(Database.Instance().GetItemData("ITEM_3").item))
				armorSkill.UseSkill();
			if(ItemManager.Instance().itemsUsedInLevel.Contains(Database.Instance().GetItemData("ITEM_2").item))
				boost.UseSkill();
		}
	}
	
	// public methods
	public void FireWeapon (){
		// Tutorial shots skip item use and mission reporting; otherwise a shot is reported only
		// when UseSkill succeeded.
		if(TutorialManager.Instance().tutorialOn)
			fire.UseSkillWithoutConsume();
		else{
			if(fire.UseSkill()){
				MissionManager.Instance().ReportCannonFired();
			}
		}
	}
	public void FireSkill (){
		shield.UseSkill();
	}
	
	public void BuyWeapon(){
		ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(fire.itemName).item);
	}
	public void BuyShield(){
		ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(shield.itemName).item);
	}
	
	public void Update (){
		// The checks run in order, and later ones override earlier ones. With maxHP 1000, HP 600
		// turns every effect off, HP 400 shows only smoke, and HP 150 shows smoke and both
		// lightning emitters. Lightning is toggled only when both emitters are set.
		if(HP >= maxHP * 0.5f){
			if(lightning1 != null && lightning2 != null){
				lightning1.emit = false;
				lightning2.emit = false;
			}
			if(smoke != null)
				smoke.emit = false;
		}
		if(HP < maxHP * 0.5f){
			if(lightning1 != null && lightning2 != null){
				lightning1.emit = false;
				lightning2.emit = false;
			}
			if(smoke != null)
				smoke.emit = true;
		}
		if(HP < maxHP * 0.2f){
			if(lightning1 != null && lightning2 != null){
				lightning1.emit = true;
				lightning2.emit = true;
			}
			if(smoke != null)
				smoke.emit = true;
		}
	}
	
	public ExplosionGenerator explosion;
	/// <summary>
	/// ent is looked up again when Awake has not filled it. explosion has no null check, so it must
	/// be assigned.
	/// </summary>
	public void Die (){
		if(collider != null)
			collider.enabled = false;
		if(ent != null)
			ent.alive = false;
		else{
			ent = GetComponent(typeof(Entity)) as Entity;
			if(ent != null)
				ent.alive = false;
		}
		if(fire != null)
			fire.gameObject.SetActive(false);
		if(skill != null)
			skill.gameObject.SetActive(false);
		explosion.gameObject.SetActive(true);
		
		if(EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless ||
			EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless){
			HideSubship();
		}
		HideComboShip();
	}
	
	/// <summary>
	/// Restores the collider, the alive flag and full HP. The rebornFunc that ShipSkill sets in
	/// Awake reactivates the skill object (Die disabled fire's) and refreshes its cooldown.
	/// </summary>
	public void Reborn (){
		if(collider != null)
			collider.enabled = true;
		if(ent != null)
			ent.alive = true;
		else{
			ent = GetComponent(typeof(Entity)) as Entity;
			if(ent != null)
				ent.alive = true;
		}
		HP = maxHP;
		
		if(fire != null)
			fire.rebornFunc();
		
		if(shield != null)
			shield.rebornFunc();
		
		WeaponManager.Instance().RefreshSlots();
	}
	
	/// <summary>
	/// Recreates or revives subships and reopens shield, armor and fire without consuming items;
	/// shield and fire get full cooldowns first.
	/// </summary>
	public void RebornFinish (){
		if(EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless ||
			EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless){
			InitSubship();
			if(shield != null){
				shield.Refresh();
				shield.UseSkillWithoutConsume();
			}
			if(armorSkill != null)
				armorSkill.UseSkillWithoutConsume();
		}
		if(fire!= null){
			fire.Refresh();
			fire.UseSkillWithoutConsume();
		}
	}
	
	public void OnTriggerEnter (Collider other){
		if(other.gameObject.CompareTag("Enemy")){
			var enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			// A non-ghost enemy that rams the ship hurts the player by its hit value and is killed
			// by damage equal to its own HP.
			if(!enemy.ghost){
				PlayerController.Instance().Hurt(enemy.GetHitHurt(), HurtType.Explosion);
				enemy.Hurt(enemy.HP, HurtType.Suicide, WeaponType.None);
				MissionManager.Instance().ReportEnemyCollision(enemy.type);
			}
		}
	}
	
	public void LevelUp (){
		if(TutorialManager.Instance().InTutorial(TutorialStage.Gameplay)){
			// Tutorial gameplay uses a fixed 1440 HP instead of the ship's level table.
			maxHP = 1440;
			HP = maxHP;
		}
		else {
			maxHP = ship.GetHPByLevel(GameManager.Instance().GetCurShipLevel());
			HP = maxHP;
		}
	}
	
	public void InitSubship (){
		// create sub-ship
		int i = 0;
		// Upgrade entries 4 and 3 enable the first and second subship; flags are only switched on
		// here, and subshipInfos needs at least two entries.
		if(Database.Instance().upgradeList[4].itemLevel[0])
			subshipInfos[0].active = true;
		if(Database.Instance().upgradeList[3].itemLevel[0])
			subshipInfos[1].active = true;
		
		// Allocated once with one slot per SubshipInfo; later calls revive existing subships
		// through Reborn instead of instantiating again.
		if(subships == null)
			subships = new Subship[subshipInfos.Length];
		if(subships != null && subships.Length > 0){
			for(i = 0; i < subships.Length; i++){
				if(subshipInfos[i].active){
					if(subships[i] == null){
						var obj = Instantiate(subshipInfos[i].obj, transform.position, Quaternion.identity) as GameObject;
						subships[i] = obj.GetComponent(typeof(Subship)) as Subship;
						// The info's target is bound to the new ship's transform before the
						// subship is told to follow that target.
						subshipInfos[i].target.SetTarget(obj.transform);
						subships[i].SetTarget(subshipInfos[i].target);
					}else{
						subshipInfos[i].target.SetTarget(subships[i].transform);
						subships[i].SetTarget(subshipInfos[i].target);
						subships[i].Reborn();
					}
				}
			}
		}
	}
	
	public void HideSubship (){
		if(subships == null)
			return;
		int i = 0;
		for(i = 0; i < subships.Length; i++){
			if(subships[i] != null)
				subships[i].Hide();
		}
	}
	
	public void InitComboShip (WeaponType _weaponType){
		comboShip.SetWeapon(_weaponType);
		comboShip.Init(comboshipPos);
	}
	public void HideComboShip (){
		// Below player level 3 the combo ship is left alone.
		if(Database.Instance().GetPlayerLevel()<3) return;
		comboShip.Hide();
	}
}
