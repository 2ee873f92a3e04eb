/*
 * Shows the detail panel for one support ship type. SetType only stores the type, and ShowMenu
 * opens the panel and then fills it, so SetType must come first; SubshipMenu's intro callbacks
 * call them in that order. The picture is copied from one of three template sprites, and the name,
 * description and background texts come from the "Menu" language table. A type other than Weapon,
 * Repair or Gold leaves the previous content in place.
 */
using UnityEngine;

[System.Serializable]
public class SubshipIntroMenu : BasePanel
{
    /// <summary>
    /// Only read when the panel is opened, so changing it while open has no visible effect until
    /// ShowMenu runs again.
    /// </summary>
    private SubshipType type;
    public exSprite sprite;
    public exSpriteFont catName;
    public exSpriteFont description;
    public exSpriteFont background;


    /// <summary>
    /// Template sprites whose atlas and index are copied into sprite; they are not shown
    /// themselves.
    /// </summary>
    public exSprite spriteWeapon;
    public exSprite spriteRepair;
    public exSprite spriteGold;

    /// <summary>
    /// 设置舰队类型 
    /// </summary>
    public virtual void SetType(SubshipType _type)
    {
        type = _type;
    }

    /// <summary>
    /// 显示舰匠类型的详细信息 
    /// </summary>
    public override void ShowMenu() 
    {
        base.ShowMenu();
        this.UpdateSubshipIntro();
    }
	
    /// <summary>
    /// 隐藏界面 
    /// </summary>
    public override void HideMenu() 
    {
        base.HideMenu();
    }
	
    /// <summary>
    /// Updates the subship intro.
    /// </summary>
    private void UpdateSubshipIntro() 
    {
        // Each case uses its own key prefix for the three localized texts.
        switch (type)
        {
            case SubshipType.Weapon:
                sprite.SetSprite(spriteWeapon.atlas, spriteWeapon.index, true);
                catName.text = Language.Get("ATTACKSHIP_NAME","Menu");
                description.text = Language.Get("ATTACKSHIP_DESCRIPTION","Menu");
                background.text = Language.Get("ATTACKSHIP_BACKGROUND","Menu");
                break;
            case SubshipType.Repair:
                sprite.SetSprite(spriteRepair.atlas, spriteRepair.index, true);
                catName.text = Language.Get("REPAIRSHIP_NAME","Menu");
                description.text = Language.Get("REPAIRSHIP_DESCRIPTION","Menu");
                background.text = Language.Get("REPAIRSHIP_BACKGROUND","Menu");
                break;
            case SubshipType.Gold:
                sprite.SetSprite(spriteGold.atlas, spriteGold.index, true);
                catName.text = Language.Get("GOLDSHIP_NAME","Menu");
                description.text = Language.Get("GOLDSHIP_DESCRIPTION","Menu");
                background.text = Language.Get("GOLDSHIP_BACKGROUND","Menu");
                break;
        }
		}
}
