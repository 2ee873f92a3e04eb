/*
 * Runs the cat slot menu: a normal draw paid in coins, an advance draw paid in fish, a crazy draw
 * bought through the shop, and the reward roll that follows each. A button handler prompts through
 * MessageManager, and the confirm step checks and deducts the currency. It then starts the slot
 * machine that matches the current language with slot type 0, 1 or 2 and sets stage to 1. GetCat,
 * which CatSlotMachineChina.GetCat reaches through MenuSystem, rolls a weighted item pool for that
 * slotType, grants the reward, saves the Database and resets stage to 0. UpdateAdvanceSlot
 * refreshes prices and labels when the menu is shown and after every roll.
 */
using System;
using Boo.Lang;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Stats;

[Serializable]
public class CatSlotMenu : GameMenu
{
    public CustomButton backBtn;

    public CustomButton normalSlotBtn;

    public CustomButton advanceSlotBtn;

    public CustomButton crazySlotBtn;

    public CustomButton freeBtn;

    public CustomButton freeSlotBtn;

    /// <summary>
    /// Coin price shown and charged for a normal slot; UpdateAdvanceSlot resets it to
    /// NORMAL_SLOT_COIN each time it runs.
    /// </summary>
    private int normalCoins;

    /// <summary>
    /// Fish price for an advance slot; UpdateAdvanceSlot resets it to ADVANCE_SLOT_FISH, and
    /// tCrazyFish displays ten times this value.
    /// </summary>
    private int advanceFish;

    public exSpriteFont tNormalFish;

    public exSpriteFont tAdvanceFish;

    public exSpriteFont tCrazyFish;

    public exSprite uiFish;

    public exSpriteFont tNormalTimeCount;

    /// <summary>
    /// Refilled by ConfirmNormalSlot and PerformAdvanceSlot with the weapons the current draw
    /// covers; it is cleared before each refill and created in Start.
    /// </summary>
    private System.Collections.Generic.List<Weapon> slotWeapons;

    private AudioManager am;

    public SlotPanel slotPanel;

    /// <summary>
    /// 0 while idle, 1 from the moment a slot starts until GetCat hands out the reward;
    /// SlideToCatsMenu will not leave while it is non-zero.
    /// </summary>
    private int stage;

    public CatSlotMachine slotMachine;

    public CatSlotMachineChina slotMachineChina;

    public UnityEngine.GameObject normalBtnInfo;

    public exSpriteFont normalFreeText;

    /// <summary>
    /// Which draw is in progress: 0 normal, 1 advance, 2 crazy. GetCat branches on it to choose the
    /// item pool and the reward rules.
    /// </summary>
    public int slotType;

    public UnityEngine.GameObject advanceFX;

    public exSpriteFont textFree;

    /// <summary>
    /// Level passed to SetLevel for any cat won in GetCat; the slot entry points set it to 0 before
    /// the roll.
    /// </summary>
    public int catLevel = 3;

    private Database data;

    /// <summary>
    /// When true, the next normal slot charges no coins and instead records its UTC time under the
    /// SignT PlayerPrefs key.
    /// </summary>
    private bool canFreeNormalSlot;

    /// <summary>
    /// Base prices: every branch of UpdateAdvanceSlot ends with advanceFish at 6 and normalCoins at
    /// 4000.
    /// </summary>
    private int ADVANCE_SLOT_FISH = 6;

    private int NORMAL_SLOT_COIN = 4000;

    public virtual void Awake()
    {
        am = AudioManager.Instance();
    }

    public virtual void Start()
    {
        crazySlotBtn.gameObject.SetActive(true);
        crazySlotBtn.releaseFunc = new CallableAction(CrazySlot);
        crazySlotBtn.gameObject.SetActive(true);
        // The free slot button stays hidden; the three paid buttons fire their handlers on
        // release.
        freeSlotBtn.gameObject.SetActive(false);
        normalSlotBtn.releaseFunc = new CallableAction(NormalSlot);
        advanceSlotBtn.releaseFunc = new CallableAction(AdvanceSlot);
        crazySlotBtn.releaseFunc = new CallableAction(CrazySlot);
        // Must exist before any Confirm or Perform call, since those clear and refill it.
        slotWeapons = new System.Collections.Generic.List<Weapon>();
    }

    public virtual void Update()
    {
    }

    public override void ShowMenu()
    {
        // Prices and tutorial labels are refreshed before the menu becomes visible.
        UpdateAdvanceSlot();
        base.ShowMenu();
        // The back press is routed only to SlideToCatsMenu, which blocks leaving while a slot is
        // running.
        InputManager.Instance().ClearBackFunction();
        InputManager.Instance().AddBackFunction(new CallableAction(SlideToCatsMenu));

        // Only one machine is active at a time: the China machine for ZH, the default one
        // otherwise. The Confirm and Perform methods choose by the same test, so SlotCat goes to
        // the machine shown here.
        if (Language.CurrentLanguage() == LanguageCode.ZH)
        {
            slotMachine.gameObject.SetActive(false);
            slotMachineChina.gameObject.SetActive(true);
        }
        else
        {
            slotMachine.gameObject.SetActive(true);
            slotMachineChina.gameObject.SetActive(false);
        }
    }

    public virtual void CrazySlot()
    {
        WeaponManager manager = WeaponManager.Instance();
        int purchasedCats = manager.GetCatCount();
        int rest = manager.weapons.Length - purchasedCats;
        // First of two confirmations: confirming the tip opens RequestCrazySlot, whose BUY button
        // then calls BuyCrazySlotCat.
        string message = Language.Get("CrazySlotTip1", "Tip");
        MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), message, new CallableAction(RequestCrazySlot));
    }

    public virtual void RequestCrazySlot()
    {
        // Purchase text comes from ShopManager for the CrazySlot product, with BUY and NO as the
        // button labels.
        MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), ShopManager.Instance().PurchaseMessage("CrazySlot"), new CallableAction(BuyCrazySlotCat));
        MessageManager.Instance().SetYNDisplay(Language.Get("BUY", "Menu"), Language.Get("NO", "Menu"));
    }

    public virtual void BuyCrazySlotCat()
    {
        // Reset before handing off to ShopManager, so a cat won by the crazy draw is given level
        // 0.
        catLevel = 0;
        ShopManager.Instance().CrazySlotCat();
    }

    public virtual void NormalSlot()
    {
        // A paid slot asks first, showing the coin price (4000 after UpdateAdvanceSlot) and
        // calling UseCoinsToNormalSlot on confirm; a free slot skips the dialog.
        if (!canFreeNormalSlot)
        {
            string message = string.Format(Language.Get("NormalSlotTipCoin1", "Tip"), normalCoins);
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), message, new CallableAction(UseCoinsToNormalSlot));
        }
        else UseCoinsToNormalSlot();
        // Runs right after the dialog is queued, so catLevel is already 0 when GetCat later reads
        // it.
        catLevel = 0;
    }

    public virtual void AdvanceSlot()
    {
        WeaponManager manager = WeaponManager.Instance();
        int purchasedCats = manager.GetCatCount();
        int rest = manager.weapons.Length - purchasedCats;

        // During the SlotCat tutorial the draw starts with no prompt; ConfirmAdcanceSlot also
        // skips the fish charge in that case.
        if (TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            ConfirmAdcanceSlot();
        }
        else
        {
            string message = string.Format(Language.Get("AdvanceSlotTipFish1", "Tip"), advanceFish);
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), message, new CallableAction(ConfirmAdcanceSlot));
        }

        catLevel = 0;
    }

    public virtual void UpdateAdvanceSlot()
    {
        WeaponManager manager = WeaponManager.Instance();
        int purchasedCats = manager.GetCatCount();
        int rest = manager.weapons.Length - purchasedCats;
        advanceFish = ADVANCE_SLOT_FISH;
        normalCoins = NORMAL_SLOT_COIN;

        // In the SlotCat tutorial the fish price and icon are swapped for the free label.
        if (TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            textFree.gameObject.SetActive(true);
            tAdvanceFish.gameObject.SetActive(false);
            uiFish.gameObject.SetActive(false);
        }
        else
        {
            textFree.gameObject.SetActive(false);
            tAdvanceFish.gameObject.SetActive(true);
            uiFish.gameObject.SetActive(true);
        }

        // Every branch leaves advanceFish at ADVANCE_SLOT_FISH. The branches differ only in
        // advanceFX, the advance button's visibility and whether the fish labels are rewritten.
        if (purchasedCats == 3) advanceFish = ADVANCE_SLOT_FISH;
        else
        {
            if (rest == 0)
            {
                advanceFish = ADVANCE_SLOT_FISH;
                advanceFX.SetActive(true);
                advanceSlotBtn.gameObject.SetActive(true);
            }
            else
            {
                if (rest > 3) advanceFish = ADVANCE_SLOT_FISH;
                else advanceFish = ADVANCE_SLOT_FISH;
                advanceFX.SetActive(true);
            }

            // Not reached when exactly three cats are bought, so these labels keep their last
            // text. With advanceFish at 6, tAdvanceFish reads x6 and tCrazyFish reads x60.
            tAdvanceFish.text = string.Format("x{0}", advanceFish.ToString());
            tCrazyFish.text = string.Format("x{0}", (advanceFish * 10).ToString());
        }

        // The normal coin price label (x4000) is written in every case.
        tNormalFish.text = string.Format("x{0}", normalCoins.ToString());
    }

    public virtual void UseCoinsToNormalSlot()
    {
        if (!canFreeNormalSlot)
        {
            // Insufficient coins: an error sound plays and a dialog opens whose GET NOW button
            // shows the coin panel. The method returns before any charge or draw.
            if (Database.Instance().player.GetCoins() < normalCoins)
            {
                am.PlaySound(am.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
                return;
            }

            // The coins are charged before the draw starts.
            Database.Instance().AddCoins(-normalCoins);
        }
        else
        {
            // Free path: stamps the UTC time as Year,Month,Day,Hour,Minute under SignT and saves
            // PlayerPrefs at once. It then restores the paid label and clears the free flag, so
            // the next normal slot costs coins.
            DateTime utcTime = DateTime.UtcNow;
            UnityEngine.PlayerPrefs.SetString("SignT", utcTime.Year + "," + utcTime.Month + "," + utcTime.Day + "," + utcTime.Hour + "," + utcTime.Minute);
            UnityEngine.PlayerPrefs.Save();
            normalBtnInfo.SetActive(true);
            normalFreeText.gameObject.SetActive(false);
            canFreeNormalSlot = false;
        }

        // Reached only after a successful charge or a free use.
        ConfirmNormalSlot();
    }

    public virtual void ConfirmNormalSlot()
    {
        // Logged with the coin price under the SpendFish event, tagged SlotNormal.
        Analytics.LogEventCount("SpendFish", normalCoins, "Item", "SlotNormal");

        // The extra analytics event is sent only when a DataAnalytics instance exists.
        if (DataAnalytics.Instance() != null)
        {
            DataAnalytics dataAnalytics = DataAnalytics.Instance();
            Hash hash = new Hash();
            hash.Add("Event", "SlotCat");
            hash.Add("Item", "SlotNormal");
            dataAnalytics.AddEvent(hash);
        }

        WeaponManager manager = WeaponManager.Instance();
        int i;

        slotWeapons.Clear();

        // The normal draw covers every weapon, whether bought or not.
        for (i = 0; i < manager.weapons.Length; i++)
            slotWeapons.Add(manager.weapons[i]);

        // Type 0 tells the machine, and later GetCat, that this is a normal draw; stage 1 marks a
        // draw as in progress.
        if (Language.CurrentLanguage() == LanguageCode.ZH) slotMachineChina.SlotCat(0);
        else slotMachine.SlotCat(0);
        slotType = 0;
        stage = 1;
    }

    public virtual void PerformAdvanceSlot()
    {
        // Refreshes first, so advanceFish and the labels match the current cat count.
        UpdateAdvanceSlot();
        WeaponManager manager = WeaponManager.Instance();
        int purchasedCats = manager.GetCatCount();

        slotWeapons.Clear();
        int slotSpace = 0;
        int i;

        // With exactly three cats bought, the draw is fixed to weapons 0, 2, 7 and 8, which needs
        // at least nine weapons. Otherwise it covers every weapon not yet Bought.
        if (purchasedCats == 3)
        {
            slotWeapons.Add(manager.weapons[0]);
            slotWeapons.Add(manager.weapons[2]);
            slotWeapons.Add(manager.weapons[7]);
            slotWeapons.Add(manager.weapons[8]);
        }
        else
        {
            for (i = 0; i < manager.weapons.Length; i++)
                if (manager.weapons[i].itemState != ItemState.Bought)
                    slotWeapons.Add(manager.weapons[i]);
        }

        if (Language.CurrentLanguage() == LanguageCode.ZH) slotMachineChina.SlotCat(1);
        else slotMachine.SlotCat(1);
        slotType = 1;
        stage = 1;

        // Starting an advance draw inside the SlotCat tutorial moves the tutorial on and saves it
        // as finished.
        if (TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            TutorialManager.Instance().curTutorial.NextStage();
            TutorialManager.Instance().curTutorial.SaveFinish();
        }
    }

    public virtual void ConfirmAdcanceSlot()
    {
        // Outside the tutorial, having less fish than advanceFish brings an error dialog that
        // leads to the fish panel, and nothing is charged. Otherwise the fish are deducted and the
        // spend is logged. Inside the tutorial the draw is free.
        if (!TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            if (Database.Instance().player.GetFish() < advanceFish)
            {
                am.PlaySound(am.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
                return;
            }

            Database.Instance().AddFish(-advanceFish);
            Analytics.LogEventCount("SpendFish", advanceFish, "Item", "SlotAdvance");

            if (DataAnalytics.Instance() != null)
            {
                DataAnalytics dataAnalytics = DataAnalytics.Instance();
                Hash hash = new Hash();
                hash.Add("Event", "SlotCat");
                hash.Add("Item", "SlotAdvance");
                dataAnalytics.AddEvent(hash);
            }
        }

        // Reached after a successful charge, or directly in the tutorial.
        PerformAdvanceSlot();
    }

    public virtual void PerformCrazySlot()
    {
        // Sets the crazy draw's counter to 11; GetCat gives a guaranteed reward when
        // slotPanel.times equals 1.
        slotPanel.times = 11;
        if (Language.CurrentLanguage() == LanguageCode.ZH) slotMachineChina.SlotCat(2);
        else slotMachine.SlotCat(2);
        slotType = 2;
        stage = 1;
    }

    public virtual void GetSpecialGift(int _randomLeft, int _randomRight, string[] _itemPool, int _times)
    {
        // Integer Random.Range excludes the upper bound, so the index falls in _randomLeft to
        // _randomRight - 1. For example, (0, 3) picks one of the first three entries of _itemPool.
        int randomItemIndex = UnityEngine.Random.Range(_randomLeft, _randomRight);
        ItemData itemData = Database.Instance().GetItemData(_itemPool[randomItemIndex]);

        // The same item is added _times times, and the panel is told that count.
        for (int i = 0; i < _times; i++)
            ItemManager.Instance().AddItemToBag(itemData.item);

        slotPanel.ShowNewItem(itemData, _times);
        Database.Instance().Save();
    }

    public virtual void GetCat()
    {
        // Clearing stage first lets SlideToCatsMenu leave again once the reward is handed out.
        stage = 0;
        string[] itemPool = null;
        WeaponManager wm = WeaponManager.Instance();
        bool isOwned = false;
        string itemId = null;
        ItemData itemData = null;
        WeaponType catType = new WeaponType();
        float total = 0;
        int i = 0;
        float randomNumber = 0;
        float currentWeight = 0;

        // Registers GetCat itself as the slot panel's showNewItemFunc callback.
        slotPanel.showNewItemFunc = new CallableAction(GetCat);

        if (slotType == 0) // normal slot
        {
            itemPool = new string[]{
        "ITEM_100", "ITEM_101", "ITEM_102",
        "ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313",  "ITEM_314", // cats
        "ITEM_200", "ITEM_201", "ITEM_202", "ITEM_203",
        "ITEM_COIN", // coin
        "ITEM_2", "ITEM_3",
        };

           // total value
            for (i = 0; i < itemPool.Length; i++) {
                // The normal pool has 25 entries. Indices 3–17 (15 entries) weigh 3.6 and the
                // other 10 weigh 4.5, for a total of 54 + 45 = 99.
                if (i >= 3 && i <= 17) total += 3.6f;
                else total += 4.5f;
            }

            // get random number
            randomNumber = UnityEngine.Random.Range(0f, total);
            UnityEngine.Debug.Log(randomNumber);

            // get item
            for (i = 0; i < itemPool.Length; i++)
            {
                if (i >= 3 && i <= 17) currentWeight += 3.6f;
                else currentWeight += 4.5f;
                // Cumulative pick: the first entry whose running weight reaches the roll wins. For
                // a roll of 10, the sum is 9.0 after index 1 and 13.5 after index 2, so ITEM_102
                // is chosen.
                if (currentWeight >= randomNumber)
                {
                    itemId = itemPool[i];
                    break;
                }
            }

            // These six IDs are handled directly: ITEM_COIN gives 5000 coins, and each of the
            // others adds one copy of its item to the bag.
            if (itemId == "ITEM_COIN" || itemId == "ITEM_100" || itemId == "ITEM_101"
                || itemId == "ITEM_102" || itemId == "ITEM_2" || itemId == "ITEM_3")
            {
                if (itemId != "ITEM_COIN")
                {
                    itemData = Database.Instance().GetItemData(itemId);
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
                else
                {
                    slotPanel.ShowNewCoins(5000);
                    Database.Instance().AddCoins(5000);
                    Database.Instance().Save();
                }
            }
            else
            {
                // Any other normal result is granted only when its item type is Fossil or
                // Blueprint; other types add nothing here.
                itemData = Database.Instance().GetItemData(itemId);
                if (itemData.item.type == ItemType.Fossil)
                {
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
                else if (itemData.item.type == ItemType.Blueprint)
                {
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
            }
        }
        else if (slotType == 1) // advance slot
        {
            itemPool = new string[]{
        "ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313",  "ITEM_314", // cats
        "ITEM_204", "ITEM_205",
        "ITEM_FISH", // fish
        "ITEM_0", "ITEM_1",
    "ITEM_NEWCAT", 
        "ITEM_BLACKSHIP",
        };

            // total value
            for (i = 0; i < itemPool.Length; i++)
            {
                // The advance pool has 22 entries. Indices 0–14 weigh 4.24 (63.6), the last two,
                // ITEM_NEWCAT and ITEM_BLACKSHIP, weigh 5 (10), and indices 15–19 weigh 5.3
                // (26.5), for a total of 100.1.
                if (i >= 0 && i <= 14) total += 4.24f;
                else if (i == (itemPool.Length - 2) || i == (itemPool.Length - 1)) total += 5f;
                else total += 5.3f;
            }

            // get random number
            randomNumber = UnityEngine.Random.Range(0f, total);
            UnityEngine.Debug.Log(randomNumber);

            // get item
            for (i = 0; i < itemPool.Length; i++)
            {
                if (i >= 0 && i <= 14) currentWeight += 4.24f;
                else if (i == (itemPool.Length - 2) || i == (itemPool.Length - 1)) currentWeight += 5f;
                else currentWeight += 5.3f;
                // For a roll of 70, the sum is 63.6 after index 14, 68.9 after index 15 and 74.2
                // after index 16, so ITEM_205 is picked.
                if (currentWeight >= randomNumber)
                {
                    itemId = itemPool[i];
                    break;
                }
            }

            // While the current tutorial is flows[2], the roll is overridden with ITEM_NEWCAT.
            if (TutorialManager.Instance().curTutorial == TutorialManager.Instance().flows[2])
                itemId = "ITEM_NEWCAT";

            if (itemId == "ITEM_FISH" || itemId == "ITEM_NEWCAT" || itemId == "ITEM_BLACKSHIP"
                || itemId == "ITEM_0" || itemId == "ITEM_1")
            {
                // ITEM_FISH grants 25 fish.
                if (itemId == "ITEM_FISH")
                {
                    slotPanel.ShowNewFish(25);
                    Database.Instance().AddFish(25);
                    Database.Instance().Save();
                }
                else if (itemId == "ITEM_0" || itemId == "ITEM_1")
                {
                    itemData = Database.Instance().GetItemData(itemId);
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
                else if (itemId == "ITEM_BLACKSHIP")
                {
                    // ITEM_BLACKSHIP resolves to ITEM_204: 50 fish if that item is already owned,
                    // otherwise its shipID is unlocked.
                    itemId = "ITEM_204";
                    if (Database.Instance().ItemIsOwned(itemId))
                    {
                        slotPanel.ShowNewFish(50);
                        Database.Instance().AddFish(50);
                        Database.Instance().Save();
                    }
                    else
                    {
                        itemData = Database.Instance().GetItemData(itemId);
                        slotPanel.ShowNewShip(4);
                        Database.Instance().ShipUnlock(itemData.item.shipID);
                        Database.Instance().Save();
                    }
                }
                else if (itemId == "ITEM_NEWCAT")
                {
                    // Tutorial flows[2] always gives ITEM_303. It is unlocked through CatUnlock
                    // rather than by setting itemState, and is shown with ShowNewCat's second
                    // argument false.
                    if (TutorialManager.Instance().curTutorial == TutorialManager.Instance().flows[2])
                    {
                        itemId = "ITEM_303";
                        itemData = Database.Instance().GetItemData(itemId);
                        slotPanel.ShowNewCat(itemData.item.catType, false);
                        WeaponManager.Instance().weapons[(int)itemData.item.catType].SetLevel(catLevel);
                        Database.Instance().CatUnlock(itemData.item.catType);
                        WeaponManager.Instance().weapons[(int)itemData.item.catType].newGet = 1;
                        MenuSystem.Instance().catsMenu.SetCat(itemData.item.catType);
                        Database.Instance().Save();
                    }
                    else
                    {
                        // Integer Random.Range(0, 15) yields 0–14, one of the 15 cat entries. An
                        // owned entry becomes 7 copies if its type is Fossil; an unowned one is
                        // marked Bought at catLevel and flagged newGet.
                        randomNumber = UnityEngine.Random.Range(0, 15);
                        itemId = itemPool[(int)randomNumber];
                        if (Database.Instance().ItemIsOwned(itemId))
                        {
                            itemData = Database.Instance().GetItemData(itemId);
                            if (itemData.item.type == ItemType.Fossil)
                            {
                                slotPanel.ShowNewItem(itemData, 7);
                                ItemManager.Instance().AddItemToBag(itemData.item, 7);
                                Database.Instance().Save();
                            }
                        }
                        else
                        {
                            itemData = Database.Instance().GetItemData(itemId);
                            slotPanel.ShowNewCat(itemData.item.catType);
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].SetLevel(catLevel);
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].itemState = ItemState.Bought;
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].newGet = 1;
                            MenuSystem.Instance().catsMenu.SetCat(itemData.item.catType);
                            Database.Instance().Save();
                        }
                    }
                }
            }
            else
            {
                // Indices 0–16 land here, since they are not special IDs, and are granted only as
                // Fossil or Blueprint.
                itemData = Database.Instance().GetItemData(itemId);
                if (itemData.item.type == ItemType.Fossil)
                {
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
                else if (itemData.item.type == ItemType.Blueprint)
                {
                    slotPanel.ShowNewItem(itemData);
                    ItemManager.Instance().AddItemToBag(itemData.item);
                    Database.Instance().Save();
                }
            }
        }
        else if (slotType == 2) // crazy slot
        {
            // Marks the panel as running a ten-draw session.
            slotPanel.isTenGacha = true;

            itemPool = new string[]{
        "ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313",  "ITEM_314", // cats
        "ITEM_204", "ITEM_205",
        "ITEM_FISH", // fish
        "ITEM_0", "ITEM_1",
    "ITEM_NEWCAT", 
        "ITEM_BLACKSHIP",
        };

            // Guaranteed result when slotPanel.times is 1: ITEM_204's ship if not owned, else the
            // first unowned of the 15 cat entries, else 7 copies of a random cat entry when its
            // type is Fossil.
            if (slotPanel.times == 1)
            {
                itemId = "ITEM_204";
                if (Database.Instance().ItemIsOwned(itemId))
                {
                    bool hasNew = false;
                    // Scans only indices 0–14 and stops at the first unowned entry.
                    for (i = 0; i < 15; i++)
                    {
                        if (!Database.Instance().ItemIsOwned(itemPool[i]))
                        {
                            itemId = itemPool[i];
                            hasNew = true;
                            break;
                        }
                    }

                    if (hasNew)
                    {
                        itemData = Database.Instance().GetItemData(itemId);
                        slotPanel.ShowNewCat(itemData.item.catType);
                        WeaponManager.Instance().weapons[(int)itemData.item.catType].SetLevel(catLevel);
                        WeaponManager.Instance().weapons[(int)itemData.item.catType].itemState = ItemState.Bought;
                        WeaponManager.Instance().weapons[(int)itemData.item.catType].newGet = 1;
                        MenuSystem.Instance().catsMenu.SetCat(itemData.item.catType);
                        Database.Instance().Save();
                    }
                    else
                    {
                        randomNumber = UnityEngine.Random.Range(0, 15);
                        itemId = itemPool[(int)randomNumber];
                        itemData = Database.Instance().GetItemData(itemId);
                        if (itemData.item.type == ItemType.Fossil)
                        {
                            slotPanel.ShowNewItem(itemData, 7);
                            ItemManager.Instance().AddItemToBag(itemData.item, 7);
                            Database.Instance().Save();
                        }
                    }
                }
                else
                {
                    itemData = Database.Instance().GetItemData(itemId);
                    slotPanel.ShowNewShip(4);
                    Database.Instance().ShipUnlock(itemData.item.shipID);
                    Database.Instance().Save();
                }
            }
            else
            {
                 // total value
            for (i = 0; i < itemPool.Length; i++) {
                // Every other crazy draw rolls the same 100.1-weight table as the advance slot,
                // with no tutorial override.
                if (i >= 0 && i <= 14) total += 4.24f;
                else if (i == (itemPool.Length - 2) || i == (itemPool.Length - 1)) total += 5f;
                else total += 5.3f;
            }

            // get random number
            randomNumber = UnityEngine.Random.Range(0f, total);
            UnityEngine.Debug.Log(randomNumber);

            // get item
            for (i = 0; i < itemPool.Length; i++)
            {
                if (i >= 0 && i <= 14) currentWeight += 4.24f;
                else if (i == (itemPool.Length - 2) || i == (itemPool.Length - 1)) currentWeight += 5f;
                else currentWeight += 5.3f;
                if (currentWeight >= randomNumber)
                {
                    itemId = itemPool[i];
                    break;
                }
            }

                if (itemId == "ITEM_FISH" || itemId == "ITEM_NEWCAT" || itemId == "ITEM_BLACKSHIP"
                    || itemId == "ITEM_0" || itemId == "ITEM_1")
                {
                    if (itemId == "ITEM_FISH")
                    {
                        slotPanel.ShowNewFish(25);
                        Database.Instance().AddFish(25);
                        Database.Instance().Save();
                    }
                    else if (itemId == "ITEM_0" || itemId == "ITEM_1")
                    {
                        itemData = Database.Instance().GetItemData(itemId);
                        slotPanel.ShowNewItem(itemData);
                        ItemManager.Instance().AddItemToBag(itemData.item);
                        Database.Instance().Save();
                    }
                    else if (itemId == "ITEM_BLACKSHIP")
                    {
                        itemId = "ITEM_204";
                        if (Database.Instance().ItemIsOwned(itemId))
                        {
                            slotPanel.ShowNewFish(50);
                            Database.Instance().AddFish(50);
                            Database.Instance().Save();
                        }
                        else
                        {
                            itemData = Database.Instance().GetItemData(itemId);
                            slotPanel.ShowNewShip(4);
                            Database.Instance().ShipUnlock(itemData.item.shipID);
                            Database.Instance().Save();
                        }
                    }
                    else if (itemId == "ITEM_NEWCAT")
                    {
                        // Same rule as the advance slot: an unowned cat is unlocked, an owned one
                        // gives 7 copies if it is a Fossil.
                        randomNumber = UnityEngine.Random.Range(0, 15);
                        itemId = itemPool[(int)randomNumber];
                        if (Database.Instance().ItemIsOwned(itemId))
                        {
                            itemData = Database.Instance().GetItemData(itemId);
                            if (itemData.item.type == ItemType.Fossil)
                            {
                                slotPanel.ShowNewItem(itemData, 7);
                                ItemManager.Instance().AddItemToBag(itemData.item, 7);
                                Database.Instance().Save();
                            }
                        }
                        else
                        {
                            itemData = Database.Instance().GetItemData(itemId);
                            slotPanel.ShowNewCat(itemData.item.catType);
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].SetLevel(catLevel);
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].itemState = ItemState.Bought;
                            WeaponManager.Instance().weapons[(int)itemData.item.catType].newGet = 1;
                            MenuSystem.Instance().catsMenu.SetCat(itemData.item.catType);
                            Database.Instance().Save();
                        }
                    }
                }
                else
                {
                    itemData = Database.Instance().GetItemData(itemId);
                    if (itemData.item.type == ItemType.Fossil)
                    {
                        slotPanel.ShowNewItem(itemData);
                        ItemManager.Instance().AddItemToBag(itemData.item);
                        Database.Instance().Save();
                    }
                    else if (itemData.item.type == ItemType.Blueprint)
                    {
                        slotPanel.ShowNewItem(itemData);
                        ItemManager.Instance().AddItemToBag(itemData.item);
                        Database.Instance().Save();
                    }
                }
            }
        }

        // After any roll: prices and labels are refreshed, the cat draw is reported to the daily
        // missions and the Database is saved once more.
        UpdateAdvanceSlot();
        DailyMissionManager.Instance().DailyMissionCheck_GetCat();
        Database.Instance().Save();
    }

    public virtual void SlideToReadyMenu()
    {
        SlideTo(MenuSystem.Instance().readyMenu);
    }

    public virtual void SlideToCatsMenu()
    {
        // While a slot is running, the back press re-registers this method instead of leaving, so
        // the menu stays until GetCat resets stage.
        if (stage != 0)
        {
            InputManager.Instance().ClearBackFunction();
            InputManager.Instance().AddBackFunction(new CallableAction(SlideToCatsMenu));
        }
        else SlideTo(MenuSystem.Instance().catsMenu);
    }
}
