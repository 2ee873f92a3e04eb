/*
 * Shows the current ship's cats and their support ships as a row of info cards. ShowMenu opens the
 * panel and calls UpdateSubship, which shows one card per cat and support ship pair, marks whether
 * each cat is in the team and bought, and spaces the cards evenly. Each card has a callback that
 * opens SubshipIntroMenu for its support ship type. LoadAllCat writes every bought cat into the
 * team slot with the same index as its pair, then refreshes the ship board and the cards. GotoSlot
 * either shows an unlock message or slides the ready menu to the cat slot menu.
 */
using UnityEngine;

[System.Serializable]
public class SubshipMenu : BasePanel
{
    /// <summary>
    /// Upper bound for the card loop; subshipInfos must have at least this many entries and the
    /// ship must have no more pairs than this.
    /// </summary>
    public int SUBSHIP_MAX_COUNT = 5;
    /// <summary>
    /// 喵密舰队信息界面 
    /// </summary>
    public UISubshipInfo[] subshipInfos = new UISubshipInfo[5];
    /// <summary>
    /// 设置到到喵密栏位的按钮 
    /// </summary>
    public CustomButton toTheSlotBtn;
    /// <summary>
    /// 装备所有已购喵密的按钮 
    /// </summary>
    public CustomButton loadAllCatBtn;
    /// <summary>
    /// 喵密栏位菜单 
    /// </summary>
    public CatSlotMenu slotMenu;
    /// <summary>
    /// 喵密菜单 
    /// </summary>
    public CatsMenu catsMenu;

    public ReadyMenu readyMenu;
    /// <summary>
    /// 船板解锁界面 
    /// </summary>
    public ShipBoard shipBoard;
    /// <summary>
    /// 船板界面 
    /// </summary>
    public GameObject panel;
    /// <summary>
    /// 舰队图 
    /// </summary>
    public exSprite[] subshipSprites;
    /// <summary>
    /// 舰匠类型详细信息界面 
    /// </summary>
    public SubshipIntroMenu subshipIntroMenu;
    /// <summary>
    /// Initial all attributes
    /// </summary>
    public override void Start()
    {
        base.Start();
        loadAllCatBtn.releaseFunc = new CallableAction(this.LoadAllCat);
        toTheSlotBtn.releaseFunc = new CallableAction(this.GotoSlot);
    }

    /// <summary>
    /// 显示界面 
    /// </summary>
    public override void ShowMenu() 
    {
        // The panel is turned on before the base class opens the menu and the cards are refreshed.
        panel.SetActive(true);
        base.ShowMenu();
        this.UpdateSubship();
    }
	
    /// <summary>
    /// 隐藏界面 
    /// </summary>
    public override void HideMenu() 
    {
        base.HideMenu();
        panel.SetActive(false);
    }

    /// <summary>
    /// 刷新现有舰匠 
    /// </summary>
    private void UpdateSubship() 
    {
        Database data = Database.Instance();
		ShipData shipData = data.GetCurShip();
		// One card per cat and support ship pair; cards past this count up to SUBSHIP_MAX_COUNT
		// are hidden.
		int count = shipData.catsAndSubShips.Length;
		int boughtCount = 0;
        int i;
		int j;
		for (i = 0; i < count; i++)
		{
			subshipInfos[i].gameObject.SetActive(true);
		}
		
		for (i = count; i < this.SUBSHIP_MAX_COUNT; i++)
		{
			subshipInfos[i].gameObject.SetActive(false);
		}
		
		for (i = 0; i < count; i++)
		{
			WeaponType weaponType = shipData.catsAndSubShips[i].cat;
			bool inTeam = false;
			
			// The whole team is scanned, so a cat counts as in the team in any slot, not only in
			// the one matching its pair.
			for (j = 0; j < shipData.team.weapons.Length; j++)
			{
				if (shipData.team.weapons[j] == weaponType)
				{
					inTeam = true;
				}
			}
			
			bool bought = WeaponManager.Instance().weapons[(int)weaponType].itemState == ItemState.Bought;
			SubshipType subShip = shipData.catsAndSubShips[i].subShip;
			// subshipSprites is indexed by the support ship type's enum value, so it must hold an
			// entry for every type used.
			subshipInfos[i].SetInfo(weaponType, subshipSprites[(int)subShip], inTeam, bought, this.ShowIntro(subShip));
			
			if (bought)
			{
				boughtCount++;
			}
			// Integer division spreads the cards evenly between -740 and 740: with 3 pairs the
			// step is 1480/4 = 370, giving x -370, 0 and 370.
			float x = -740 + (i + 1) * (1480 / (count + 1));
			Vector3 localPosition = subshipInfos[i].transform.localPosition;
			localPosition.x = x;
			subshipInfos[i].transform.localPosition = localPosition;
		}
		
		if (boughtCount == count)
		{
			loadAllCatBtn.gameObject.SetActive(true);
			toTheSlotBtn.gameObject.SetActive(true);
		}
		else
		{
			loadAllCatBtn.gameObject.SetActive(true);
			toTheSlotBtn.gameObject.SetActive(true);
		}
    }

    /// <summary>
    /// 设置舰匠类型的详细信息显示 
    /// </summary>
    private Boo.Lang.ICallable ShowIntro(SubshipType _subship)
    {
        // Each card's callback captures its own support ship type.
        return new CallableAction(() =>
        {
            subshipIntroMenu.SetType(_subship);
            subshipIntroMenu.ShowMenu();
        });
    }

    /// <summary>
    /// 转到喵密栏位 
    /// </summary>
    private void GotoSlot()
    {
        // When tutorial entry 2 is not 0 and the cat slot tutorial is not running, only a message
        // is shown.
        if (Database.Instance().tutorials[2] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            int curMissionIndex = MissionManager.Instance().curMissionIndex;
            int unlockMissionIndex = 3;
            string tip = Language.Get("UnlockTip1", "Tip");
            // The message counts the missions left: with curMissionIndex 1 it shows 2.
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tip, (unlockMissionIndex - curMissionIndex)));
        }
        else
        {
            readyMenu.SlideTo(slotMenu);
            HideMenu();
        }
    }

    /// <summary>
    /// 装备所有已购喵密 
    /// </summary>
    private void LoadAllCat()
    {
        int slot;
        int i;
        Database data = Database.Instance();
		ShipData shipData = data.GetCurShip();
		int count = shipData.catsAndSubShips.Length;
		WeaponType weaponType;
		
		// Team slots are matched to pair indices, so shipData.team.weapons must have at least
		// count entries.
		for (slot = 0; slot < count; slot++)
		{
			weaponType = shipData.catsAndSubShips[slot].cat;
			
			// Slots whose cat is not bought keep whatever the team already has there.
			if (WeaponManager.Instance().weapons[(int)weaponType].itemState != ItemState.Bought)
			{
				continue;
			}
			
			// Removes the cat from every other team slot first, so it is never in the team twice.
			for (i = 0; i < shipData.team.weapons.Length; i++)
			{
				if (shipData.team.weapons[i] == weaponType)
				{
					shipData.team.weapons[i] = WeaponType.None;
				}
			}
			
			shipData.team.weapons[slot] = weaponType;
		}
		
		// The ship board and the cards are refreshed after the team is changed, so the in-team
		// marks show the new loadout.
		shipBoard.RefreshShips();
		this.UpdateSubship();
    }
}
