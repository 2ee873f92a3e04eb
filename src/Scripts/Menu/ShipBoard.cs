/*
 * Runs a horizontally scrolling ship selector. On first use outside gameplay, GetShip builds six
 * preview ships 600 units apart under the scroll target and centres a newly got ship or the
 * player's current one. Update rescales each ship and shifts its depth by its distance from the
 * centre. Arrows or the end of a drag call MoveIndex, which tweens the target to a ship; when the
 * tween ends, SelectShip redraws the detail panel and buttons through UpdateText and reports the
 * index through changedFunc.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class ShipBoard : ScrollingList
{
    
    public GameObject upgradeFX;

    public ShipInfo[] ships;

    /// <summary>
    /// Index into ships of the centred ship. Every button handler reads it, so ships must exist
    /// before they run.
    /// </summary>
    public int shipIndex;

    protected AudioManager am;

    protected Database data;

    public CustomButton upgradeBtn;

    public CustomButton buyBtn;

    public CustomButton cannotbuyBtn;

    public CustomButton buyNowBtn;
    
    public CustomButton getNowBtn;
    
    public CustomButton leftButton;

    public CustomButton rightButton;    

    public CustomButton freeUpgradeBtn;

    public exSpriteFont textBuy;

    public exSpriteFont textBuyNow;
    
    public exSpriteFont fishBuyNow;

    public ShipDetailPanel detailPanel;

    public exSpriteFont tBuyCoins;

    public exSpriteFont tBuyFish;

    public exSpriteFont tGetShip;

    public GameObject sNewGet;

    public CatSelectBar catSelectBarForShip;

    /// <summary>
    /// Optional callback, called with the selected index as its single argument after a selection
    /// or a purchase.
    /// </summary>
    public ICallable changedFunc;

    /// <summary>
    /// ships is cleared here so that Update's fallback to GetShip builds the previews the first
    /// time it can.
    /// </summary>
    public override void Awake() {
          data = Database.Instance();
          am = AudioManager.Instance();
          ships = null;
    }

    public override void Start() {
          base.Start();
          // The list's releaseFunc acts as the end of a drag and snaps the board to the nearest
          // ship.
          releaseFunc = new CallableAction(EndScrolling);
          leftButton.releaseFunc = new CallableAction(Left);
          rightButton.releaseFunc = new CallableAction(Right);
    }

    public virtual void Show() {
          GetShip();
          if (ships == null) return;
          // The scroll extent is the last ship's x plus 400. With six ships 600 apart, that is
          // 3000 + 400 = 3400.
          UpdateSize(ships[-1 + ships.Length].transform.localPosition.x + ((float) (400)));
    }

    public virtual void Left() {
          // Clamped to 0..Length-1, so Left on the first ship gives 0, which MoveIndex treats as a
          // re-centre.
          int targetIndex = Mathf.Clamp(-1 + shipIndex, 0, -1 + ships.Length);
          MoveIndex(targetIndex);
    }

    public virtual void Right() {
          int targetIndex = Mathf.Clamp(1 + shipIndex, 0, -1 + ships.Length);
          MoveIndex(targetIndex);
    }

    public virtual ShipData GetCurShip() {
          return ships[shipIndex].shipData;
    }

    public virtual void GetShip() {
          // Previews are created only while ships is null and the game is not in gameplay.
          // Otherwise the method only refreshes existing ships, or returns.
          if (ships == null && !GameManager.Instance().isInGamePlay)
          {
                ships = new ShipInfo[6];
                for (int i = 0; i < ships.Length; i++)
                {
                      // Resource paths run from ship1_Previews to ship6_Previews, since i+1 goes
                      // from 1 to 6.
                      GameObject shipObj = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("GamePlay/ship" + (i + 1) + "_Previews", typeof(GameObject)));
                      ShipInfo shipInfo = (ShipInfo) shipObj.GetComponent("ShipInfo");
                      shipInfo.shipBoard = this;
                      shipInfo.catSelectBar = catSelectBarForShip;
                      shipObj.transform.parent = target.transform;
                      shipInfo.Init();
                      ships[i] = shipInfo;
                      // Ship i sits at x = 600*i, giving 0, 600, …, 3000. The starting scales are
                      // overwritten by Update every frame.
                      shipObj.transform.localPosition = new Vector3(i * 600f, 0f, 0f);
                      if (i == 0) shipObj.transform.localScale = new Vector3(1f, 1f, 1f);
                      else
                      {
                            shipObj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                      }
                }
          }
          if (ships == null) return;
          for (int i = 0; i < ships.Length; i++)
          {
                ships[i].UpdateInfo();
                // While any new ship exists, centring follows the newGet ships and ignores
                // curShip. With several new ships, the last one in the array stays selected, since
                // each match overwrites shipIndex.
                if (Database.Instance().CheckNewShip())
                {
                      if (ships[i].shipData.newGet)
                      {
                            shipIndex = i;
                            SelectShip();
                            Vector3 targetPos = target.transform.localPosition;
                            // The target moves by the negative of the ship's x so that ship lands
                            // at the centre. For index 2 that is -1200.
                            targetPos.x = -ships[shipIndex].transform.localPosition.x;
                            target.transform.localPosition = targetPos;
                      }
                }
                else if (ships[i].id == data.player.curShip)
                {
                     shipIndex = i;
                     SelectShip();
                     Vector3 targetPos = target.transform.localPosition;
                     targetPos.x = -ships[shipIndex].transform.localPosition.x;
                     target.transform.localPosition = targetPos;
                }
          }
    }

    public override void Update() {
          base.Update();
          if (ships != null)
          {
                for (int i = 0; i < ships.Length; i++)
                {
                      // t is 1 at the centre and falls to 0 at 600 units away, measured in this
                      // board's space. A ship 300 units off gets t = 0.5, scale 0.6 and z -0.5, so
                      // nearer ships draw in front.
                      float t = Mathf.InverseLerp(600f, 0f, Mathf.Abs(transform.InverseTransformPoint(ships[i].transform.position).x));
                      float scale = Mathf.Lerp(0.4f, 0.8f, t);
                      Vector3 localScale = ships[i].transform.localScale;
                      localScale.x = scale;
                      localScale.y = scale;
                      ships[i].transform.localScale = localScale;
                      Vector3 localPosition = ships[i].transform.localPosition;
                      localPosition.z = Mathf.Lerp(0f, -1f, t);
                      ships[i].transform.localPosition = localPosition;
                }
          }
          else GetShip();
    }

    /// <summary>
    /// Picks the ship closest to the centre; the strict comparison keeps the earlier index on a
    /// tie.
    /// </summary>
    public virtual void EndScrolling() {
          int closestIndex = 0;
          for (int i = 0; i < ships.Length; i++)
          {
                if (!(Mathf.Abs(transform.InverseTransformPoint(ships[i].transform.position).x) >= Mathf.Abs(transform.InverseTransformPoint(ships[closestIndex].transform.position).x))) closestIndex = i;
          }
          MoveIndex(closestIndex);
    }

    public virtual void SelectShip() {
          // shipData is reloaded from Database by id before redrawing, so the panel reflects
          // changes made elsewhere.
          ships[shipIndex].shipData = data.GetShipByID(ships[shipIndex].id);
          UpdateText();
          if (changedFunc != null)
          {
                changedFunc.Call(new object[] { shipIndex });
          }
    }

    /// <summary>
    /// The gate is open when tutorials[3] is 0 or the UpgradeShip tutorial stage is active. With
    /// the gate open, Bought ships show upgrade controls, OnSale ships a buy button and Locked
    /// ships any special buttons for their id. With it closed, Bought ships hide upgrade and OnSale
    /// or Locked ships show the cannot-buy hint.
    /// </summary>
    public virtual void UpdateText() {
          detailPanel.UpdateDetail(ships[shipIndex].shipData, 0);
          tGetShip.gameObject.SetActive(false);
          if (ships[shipIndex].shipData.itemState == ItemState.Bought)
          {
                cannotbuyBtn.gameObject.SetActive(false);
                upgradeBtn.releaseFunc = new CallableAction(MenuSystem.Instance().shipUpgradeMenu.ShowMenu);
                buyBtn.releaseFunc = null;
                tGetShip.gameObject.SetActive(false);
                buyBtn.gameObject.SetActive(false);
                if (Database.Instance().tutorials[3] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
                {
                      // At or above GetMaxLevel, the upgrade button and its effect are hidden even
                      // with the gate open.
                      if (ships[shipIndex].shipData.GetLevel() >= ships[shipIndex].shipData.GetMaxLevel())
                      {
                            upgradeBtn.SetEnabled(false);
                            upgradeBtn.gameObject.SetActive(false);
                            upgradeFX.SetActive(false);
                      }
                      else
                      {
                           upgradeBtn.SetEnabled(true);
                           upgradeBtn.gameObject.SetActive(true);
                           upgradeFX.SetActive(true);
                      }
                }
                else
                {
                      upgradeBtn.SetEnabled(false);
                      upgradeBtn.gameObject.SetActive(false);
                      upgradeFX.SetActive(false);
                }
                buyNowBtn.releaseFunc = null;
                buyNowBtn.gameObject.SetActive(false);
                getNowBtn.gameObject.SetActive(false);
          }
          else if (ships[shipIndex].shipData.itemState == ItemState.OnSale)
            if (Database.Instance().tutorials[3] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
            {
                  cannotbuyBtn.gameObject.SetActive(true);
                  cannotbuyBtn.releaseFunc = new CallableAction(() => {
                        int missionIndex = MissionManager.Instance().curMissionIndex;
                        int unlockIndex = 2;
                        string tipFormat = Language.Get("UnlockTip1", "Tip");
                        // The hint is formatted with 2 minus the current mission index, so at
                        // mission index 0 it receives 2.
                        MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipFormat, unlockIndex - missionIndex));
                  });
                  buyBtn.releaseFunc = null;
                  upgradeBtn.releaseFunc = null;
                  upgradeBtn.gameObject.SetActive(false);
                  buyBtn.gameObject.SetActive(false);
                  buyNowBtn.releaseFunc = null;
                  buyNowBtn.gameObject.SetActive(false);
                  getNowBtn.gameObject.SetActive(false);
                  tBuyCoins.gameObject.SetActive(false);
                  tBuyFish.gameObject.SetActive(false);
            }
            else
            {
               
                cannotbuyBtn.gameObject.SetActive(false);
                buyBtn.releaseFunc = new CallableAction(ShowBuyShip);
                upgradeBtn.releaseFunc = null;
                upgradeBtn.gameObject.SetActive(false);
                buyBtn.gameObject.SetActive(true);
                textBuy.text = Language.Get("BUY", "Menu");
                buyNowBtn.releaseFunc = null;
                buyNowBtn.gameObject.SetActive(false);
                getNowBtn.gameObject.SetActive(false);
                tBuyCoins.text = ships[shipIndex].shipData.coins.ToString("n0");
                tBuyFish.text = ships[shipIndex].shipData.fish.ToString();
                tBuyCoins.gameObject.SetActive(true);
                tBuyFish.gameObject.SetActive(true);
                // A zero price hides its label, so a ship priced only in fish shows only the fish
                // label.
                if (ships[shipIndex].shipData.coins == 0) tBuyCoins.gameObject.SetActive(false);
                if (ships[shipIndex].shipData.fish == 0) tBuyFish.gameObject.SetActive(false);
                // The ship with id 100005 hides both prices and shows tGetShip instead.
                // ShowBuyShip sends it to a shop purchase.
                if (ships[shipIndex].shipData.id == 100005)
                {
                      tBuyCoins.gameObject.SetActive(false);
                      tBuyFish.gameObject.SetActive(false);
                      tGetShip.gameObject.SetActive(true);
                }
            }
          else
          {
                // Any itemState other than Bought, OnSale or Locked leaves every button as it was.
                if (ships[shipIndex].shipData.itemState == ItemState.Locked)
                {
                      cannotbuyBtn.gameObject.SetActive(false);
                      upgradeBtn.releaseFunc = null;
                      upgradeBtn.gameObject.SetActive(false);
                      buyBtn.gameObject.SetActive(false);
                      if (Database.Instance().tutorials[3] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
                      {
                            getNowBtn.gameObject.SetActive(false);
                            buyNowBtn.gameObject.SetActive(false);
                            cannotbuyBtn.gameObject.SetActive(true);
                            cannotbuyBtn.releaseFunc = new CallableAction(() => {
                                  int missionIndex = MissionManager.Instance().curMissionIndex;
                                  int unlockIndex = 2;
                                  string tipFormat = Language.Get("UnlockTip1", "Tip");
                                  MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipFormat, unlockIndex - missionIndex));
                            });
                      }
                      else
                      {
                            MenuSystem _menu = MenuSystem.Instance();
                            // Chooses buttons by id when the gate is open: 100003 gets a pay-now
                            // button labelled 25, 100001 a button opening the present menu at
                            // index 4, and 100004 a button that slides to the cat slot menu. Other
                            // ids get neither.
                            if (ships[shipIndex].shipData.id == 100003)
                            {
                                  buyNowBtn.gameObject.SetActive(true);
                                  fishBuyNow.text = "25";
                                  buyNowBtn.releaseFunc = new CallableAction(ShowUnlockShip4Now);
                            }
                            else buyNowBtn.gameObject.SetActive(false);
                            if (ships[shipIndex].shipData.id == 100001)
                            {
                                  getNowBtn.releaseFunc = new CallableAction(() => _menu.presentMenu.ShowMenuWithIndex(4));
                                  getNowBtn.gameObject.SetActive(true);
                            }
                            else if (ships[shipIndex].shipData.id == 100004) {
                                    getNowBtn.releaseFunc = new CallableAction(_menu.readyMenu.SlideToCatSlotMenu);
                                    getNowBtn.gameObject.SetActive(true);
                            }
                            else getNowBtn.gameObject.SetActive(false);
                      }
                }
          }
    }

    /// <summary>
    /// Refreshes and then unlocks each ship, without re-running UpdateText.
    /// </summary>
    public virtual void UnlockAll() {
          int i = default(int);
          for (i = 0; i < ships.Length; i++)
          {
                ships[i].UpdateInfo();
                ships[i].Unlock();
          }
    }

    public virtual void RefreshShip() {
          ships[shipIndex].UpdateInfo();
    }

    public virtual void RefreshShips() {
          for (int i = 0; i < ships.Length; i++)
            ships[i].UpdateInfo();
    }

    /// <summary>
    /// Out-of-range indices are ignored. Moving to the current index only re-centres with a 0.1 s
    /// tween and no callback. A new index clears the old ship's newGet flag, sets shipIndex at
    /// once, and has iTween call SelectShip by name when the tween ends, so the text updates about
    /// 0.1 s later.
    /// </summary>
    private void MoveIndex(int newIndex) {
          if (newIndex < 0 || newIndex > ships.Length - 1) return;
          if (newIndex == shipIndex) iTween.MoveTo(target.gameObject, iTween.Hash(new object[]
          { "islocal"
          , true
          , "x"
          , -ships[shipIndex].transform.localPosition.x
          , "time"
          , 0.1f
          , "easetype"
          , iTween.EaseType.easeOutQuad }));
          else
          {
                if (ships[shipIndex].shipData.newGet) ships[shipIndex].shipData.newGet = false;
                shipIndex = newIndex;
                iTween.MoveTo(target.gameObject, iTween.Hash(new object[]
                {
                    "islocal",
                    true,
                    "x",
                    -ships[shipIndex].transform.localPosition.x,
                    "time",
                    0.1f,
                    "easetype",
                    iTween.EaseType.easeOutQuad,
                    "oncompletetarget",
                    gameObject,
                    "oncomplete",
                    "SelectShip"
                }));
                am.PlaySound(am.menuPush);
          }
    }

    /// <summary>
    /// Coins take precedence over fish: a ship costing 500 coins and 10 fish is offered for coins
    /// only. A ship with both prices at zero is bought without confirmation.
    /// </summary>
    private void ShowBuyShip() {
          int coinCost = ships[shipIndex].shipData.coins;
          int fishCost = ships[shipIndex].shipData.fish;
          if (ships[shipIndex].shipData.id != 100005)
            if (coinCost > 0) MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), coinCost.ToString(), Language.Get("COINS", "Menu")), new CallableAction(BuyShip));
            else {

                    if (fishCost > 0) MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), fishCost.ToString(), Language.Get("fish", "Menu")), new CallableAction(BuyShip));
                    else {
                         BuyShip();
                    }
                }
          else
          {
               // The 100005 ship uses the shop's purchase message and completes through
               // ShopManager.BuyShip instead of the ship's own Buy.
               MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), ShopManager.Instance().PurchaseMessage("GetShip6"), new CallableAction(BuyShip6));
               MessageManager.Instance().SetYNDisplay(Language.Get("BUY", "Menu"), Language.Get("NO", "Menu"));
          }
    }

    /// <summary>
    /// After a purchase, every ship is refreshed, not only the current one, and changedFunc
    /// receives the index.
    /// </summary>
    private void BuyShip() {
          ships[shipIndex].Buy();
          RefreshShips();
          if (changedFunc != null)
          {
                changedFunc.Call(new object[] { shipIndex });
          }
    }

    private void BuyShip6() {
          ShopManager.Instance().BuyShip();
    }

    /// <summary>
    /// The price in the message text is fixed at 25. Confirming runs UnlockShipNow, which calls
    /// PayToUnlock on the centred ship.
    /// </summary>
    private void ShowUnlockShip4Now() {
          MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), "25", Language.Get("fish", "Menu")), new CallableAction(UnlockShipNow));
    }

    private void ShowUnlockShip3Now() {
          MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), "40", Language.Get("fish", "Menu")), new CallableAction(UnlockShipNow));
    }

    private void UnlockShipNow() {
          ships[shipIndex].PayToUnlock();
    }

    public virtual void Main() {
    }
}
