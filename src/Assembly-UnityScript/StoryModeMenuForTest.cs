/*
 * Provides a debug level launcher: arrow buttons move a level number between 0 and 18, the start
 * button checks team size and launches the matching level, and two more buttons grant resources or
 * unlock weapons and ships. Awake wires every button and sets the starting level to 1, so it must
 * run before any button is pressed. Launching uses the same GameManager and EnemyManager setup
 * order as the story ready panel.
 */
using System;
using UnityEngine;

[Serializable]
public class StoryModeMenuForTest : BasePanel
{
    public CustomButton nextLevelBtn;

    public CustomButton previousLevelBtn;

    public CustomButton startGameBtn;

    public CustomButton cheat1Btn;

    public CustomButton cheat2Btn;

    public exSpriteFont levelText;

    private int level;

    public virtual void Awake()
    {
        nextLevelBtn.releaseFunc = new CallableAction(NextLevel);
        previousLevelBtn.releaseFunc = new CallableAction(PreviousLevel);
        // backBtn is inherited from BasePanel and simply hides this panel.
        backBtn.releaseFunc = new CallableAction(HideMenu);
        startGameBtn.releaseFunc = new CallableAction(StartGame);
        level = 1;
        cheat1Btn.releaseFunc = new CallableAction(Cheat1);
        cheat2Btn.releaseFunc = new CallableAction(Cheat2);
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
    }

    public override void HideMenu()
    {
        base.HideMenu();
    }

    public virtual void NextLevel()
    {
        level = level + 1;
        // Keeps the number within 0 to 18; pressing past either end leaves it unchanged.
        level = Mathf.Clamp(level, 0, 18);
        levelText.text = level.ToString();
    }

    public virtual void PreviousLevel()
    {
        level = level - 1;
        level = Mathf.Clamp(level, 0, 18);
        levelText.text = level.ToString();
    }

    public virtual void StartGame()
    {
        AudioManager audioManager = AudioManager.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        MessageManager messageManager = MessageManager.Instance();
        Database database = Database.Instance();
        Level level = null;
        // With more than 31 levels the picked number is offset by 13, so 0 to 18 maps to entries
        // 13 to 31; otherwise entry 13 is always used.
        if (EnemyManager.Instance().levels.Length > 31)
        {
            level = EnemyManager.Instance().levels[13 + this.level];
        }
        else
        {
            level = EnemyManager.Instance().levels[13];
        }
        // Refuses to start when the player owns fewer cats than the current ship carries, offering
        // to jump to the slot menu instead.
        if (weaponManager.GetCatCount() < database.GetCurShip().cats)
        {
            audioManager.PlaySound(audioManager.errorClip);
            messageManager.AddMessage(Language.Get("Message", "Menu"), Language.Get("NotEnoughCat", "Tip"), new CallableAction(MenuSystem.Instance().catsMenu.SlideToSlotMenu));
            messageManager.SetYNDisplay(Language.Get("GotoSlot", "Menu"), Language.Get("I SEE", "Menu"));
            return;
        }
        // Level, enemies and team are set up before SlideToPlay switches to gameplay.
        GameManager.Instance().SetupLevel(level);
        EnemyManager.Instance().SetupCurLevel(level);
        GameManager.Instance().SetupTeam(Database.Instance().GetCurTeam());
        GameManager.Instance().SlideToPlay();
    }

    public virtual void Cheat1()
    {
        Database database = Database.Instance();
        // Adds fixed amounts of fish, experience and stamina in one press.
        database.AddFish(1000);
        database.AddLevelExp(10000);
        database.AddStamina(100);
    }

    public virtual void Cheat2()
    {
        Database database = Database.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        int weaponIndex = 0;
        weaponIndex = 0;
        // Every weapon is marked bought and reset to level 0.
        while (weaponIndex < weaponManager.weapons.Length)
        {
            weaponManager.weapons[weaponIndex].itemState = ItemState.Bought;
            weaponManager.weapons[weaponIndex].SetLevel(0);
            weaponIndex = ++weaponIndex;
        }
        database.ships[0].SetLevel(0);
        database.ships[0].itemState = ItemState.Bought;
        database.ships[1].SetLevel(0);
        database.ships[1].itemState = ItemState.Bought;
        database.ships[2].SetLevel(0);
        database.ships[2].itemState = ItemState.Bought;
        // Saves once after all weapon and ship changes are made.
        database.Save();
    }
}
