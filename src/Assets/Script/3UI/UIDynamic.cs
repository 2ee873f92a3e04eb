/*
 * Small UI widgets that callers drive through one setter each. They show the first N of a fixed
 * set of objects, track a page count with page dots, fill five subship slots with typed icons,
 * stretch a border to a fraction of its width, and tint a cat and subship slot by team and
 * purchase state. UIPage keeps maxPage and index and hands redrawing to subclass hooks. In
 * UIPagePoint, Init must run before SetIndex, because Init creates the points that UpdatePage
 * reads.
 */
using System;

[System.Serializable]
public class UICount : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Array order is display order: ShowGameObejct reveals entries from index 0 upward.
    /// </summary>
    public UnityEngine.GameObject[] gameObjects;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Clamps _num to the array length, then activates indices below it and deactivates the rest.
    /// With five objects and _num 3, objects 0–2 are shown and 3–4 are hidden. _num 8 shows all
    /// five, and zero or a negative number hides all of them.
    /// </summary>
    public virtual void ShowGameObejct(int _num)
    {
        if (_num > ((System.Array)this.gameObjects).Length)
            _num = ((System.Array)this.gameObjects).Length;

        for (var i = 0; i < ((System.Array)this.gameObjects).Length; i++)
        if (i < _num)
            this.gameObjects[i].SetActive(true);
        else
            this.gameObjects[i].SetActive(false);
    }
}

[System.Serializable]
public class UIPage : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Number of pages; stays 0 until Init receives a positive value.
    /// </summary>
    protected int maxPage;
    /// <summary>
    /// Current page, zero-based, since UIPagePoint compares it with point indices.
    /// </summary>
    protected int index;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Non-positive counts are ignored, which leaves the previous count and widgets in place.
    /// Otherwise the count is stored first so the parameterless Init overload can size its widgets
    /// from it, and then UpdatePage redraws.
    /// </summary>
    public virtual void Init(int _maxPage)
    {
        if (_maxPage <= 0)
            return;

        this.maxPage = _maxPage;
        this.Init();
        this.UpdatePage();
    }

    public virtual void SetIndex(int _index)
    {
        // The upper bound is inclusive, so an index equal to maxPage is stored. UIPagePoint then
        // finds no matching point and draws every point at half alpha.
        if (_index < 0 || _index > this.maxPage)
            return;

        this.index = _index;
        this.UpdatePage();
    }

    /// <summary>
    /// Hook for subclasses to rebuild their widgets after maxPage changes; empty here.
    /// </summary>
    protected virtual void Init()
    {       
    }

    /// <summary>
    /// Hook for subclasses to redraw from maxPage and index; empty here.
    /// </summary>
    protected virtual void UpdatePage()
    {        
    }
}

[System.Serializable]
public class UIPagePoint : UIPage
{
    /// <summary>
    /// Template that Init clones once per page.
    /// </summary>
    public UnityEngine.GameObject point;
    public exSprite[] points;
    /// <summary>
    /// Horizontal spacing between neighbouring points, in local units.
    /// </summary>
    private float WIDTH = 36;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void Init()
    {
        // Destroys the previous points first, so Init can run again with a new page count without
        // leaving old dots behind.
        if (this.points != null)
        {
            for (var i = 0; i < this.points.Length; i++)
                UnityEngine.Object.Destroy(this.points[i].gameObject);
        }

        this.points = new exSprite[this.maxPage];

        for (var i = 0; i < this.points.Length; i++)
        {
            var item = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.point));
            // Each clone is parented under this widget, so the local position set below is
            // relative to it.
            item.transform.parent = this.transform;

            // Centres the row on the parent. With maxPage 3 the points land at x = -36, 0 and 36;
            // with 4 they land at -54, -18, 18 and 54. All sit at local z -1.
            var x = ((-this.maxPage / 2.0f + 0.5f + i) * this.WIDTH);
            item.transform.localPosition = new UnityEngine.Vector3(x, 0, -1);

            this.points[i] = (exSprite)item.GetComponent("exSprite");
        }
    }

    protected override void UpdatePage()
    {
        // A single page hides its only dot; with more pages the first dot is explicitly made
        // active.
        if (this.maxPage == 1)
            this.points[0].gameObject.SetActive(false);
        else
            this.points[0].gameObject.SetActive(true);

        // Marks the current page by alpha only and keeps each sprite's RGB: the dot at index gets
        // alpha 1 and every other dot gets 0.5.
        for (var i = 0; i < this.points.Length; i++)
        {
            if (i == this.index)
            {
                var activeColor = this.points[i].color;
                activeColor.a = 1;
                this.points[i].color = activeColor;
            }
            else
            {
                var inactiveColor = this.points[i].color;
                inactiveColor.a = 0.5f;
                this.points[i].color = inactiveColor;
            }
        }
    }
}

[System.Serializable]
public class UISubshipIcon : UnityEngine.MonoBehaviour
{
    public exSprite spriteWeapon;
    public exSprite spriteRepair;
    public exSprite spriteGold;
    /// <summary>
    /// Slot sprites. ShowSubship writes indices 0 to MAX_NUM - 1, so the array needs at least
    /// MAX_NUM entries.
    /// </summary>
    public exSprite[] sprites;
    private int MAX_NUM = 5;

    /// <summary>
    /// Fills slots in a fixed order: weapon icons first, then repair, then gold, each run as long
    /// as that type's GetTotalSubShipNum; any remaining slots are hidden. Within each run, the
    /// first GetSubShipNum slots are full white and the rest are black at about 0.59 alpha.
    /// Example: weapon total 2 with count 1, repair 1/1 and gold 1/0 give a lit weapon, a dim
    /// weapon, a lit repair, a dim gold and a hidden fifth slot.
    /// </summary>
    public virtual void ShowSubship(ShipData shipData)
    {
        if (shipData == null)
            return;

        var count = ((System.Array)shipData.catsAndSubShips).Length;
        var weaponTotalNum = shipData.GetTotalSubShipNum(SubshipType.Weapon);
        var repairTotalNum = shipData.GetTotalSubShipNum(SubshipType.Repair);
        var goldTotalNum = shipData.GetTotalSubShipNum(SubshipType.Gold);
        var weaponNum = shipData.GetSubShipNum(SubshipType.Weapon);
        var repairNum = shipData.GetSubShipNum(SubshipType.Repair);
        var goldNum = shipData.GetSubShipNum(SubshipType.Gold);

        // If catsAndSubShips is longer than the five slots, nothing is redrawn and the slots keep
        // their previous state.
        if (shipData == null || count > this.MAX_NUM)
            return;

        count = shipData.GetSubShipNum(SubshipType.Weapon);

        for (var i = 0; i < this.MAX_NUM; i++)
        if (i < weaponTotalNum)
        {
            this.sprites[i].gameObject.SetActive(true);
            // Copies the template sprite's atlas and frame index into the slot.
            this.sprites[i].SetSprite(this.spriteWeapon.atlas, this.spriteWeapon.index, true);

            if (i < weaponNum)
                this.sprites[i].color = new UnityEngine.Color(1, 1, 1, 1);
            else
                this.sprites[i].color = new UnityEngine.Color(0, 0, 0, 0.5882353f);
        }
        else if ((i - weaponTotalNum) < repairTotalNum)
        {
            this.sprites[i].gameObject.SetActive(true);
            this.sprites[i].SetSprite(this.spriteRepair.atlas, this.spriteRepair.index, true);

            if ((i - weaponTotalNum) < repairNum)
                this.sprites[i].color = new UnityEngine.Color(1, 1, 1, 1);
            else
                this.sprites[i].color = new UnityEngine.Color(0, 0, 0, 0.5882353f);
        }
        else if (((i - weaponTotalNum) - repairTotalNum) < goldTotalNum)
        {
            this.sprites[i].gameObject.SetActive(true);
            this.sprites[i].SetSprite(this.spriteGold.atlas, this.spriteGold.index, true);

            if (((i - weaponTotalNum) - repairTotalNum) < goldNum)
                this.sprites[i].color = new UnityEngine.Color(1, 1, 1, 1);
            else
                this.sprites[i].color = new UnityEngine.Color(0, 0, 0, 0.5882353f);
        }
        else
            this.sprites[i].gameObject.SetActive(false);
    }
}

[System.Serializable]
public class UIValue : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void SetValue(float _percentage)
    {
    }
}

[System.Serializable]
public class UIValueBorder : UIValue
{
    /// <summary>
    /// If not assigned, Init looks it up on this GameObject.
    /// </summary>
    public exSpriteBorder border;
    /// <summary>
    /// Full border width, captured on first use. A value of 0 means not captured yet, so SetValue
    /// retries Init on every call until it succeeds.
    /// </summary>
    private float maxWidth;

    public override void SetValue(float _percentage)
    {
        base.SetValue(_percentage);

        if (this.maxWidth == 0)
            this.Init();

        // The percentage is clamped to 0–1, then the width is clamped to at least 200. With
        // maxWidth 600, 0.5 gives 300, and 0.1 gives 60, which is raised to 200.
        _percentage = UnityEngine.Mathf.Clamp(_percentage, 0, 1);
        this.border.width = UnityEngine.Mathf.Clamp((this.maxWidth * _percentage), 200, this.maxWidth);
    }

    private void Init()
    {
        if (this.border == null)
        {
            this.border = ((exSpriteBorder)this.GetComponent(typeof(exSpriteBorder)));
            if (this.border == null)
                return;
        }

        // Whatever width the border has at this moment becomes 100%. The first SetValue calls this
        // before shrinking anything.
        this.maxWidth = this.border.width;
    }
}

[System.Serializable]
public class UISubshipInfo : UnityEngine.MonoBehaviour
{
    public exSprite catSprite;
    public exSprite subshipSprite;
    public exSpriteFont unknownText;
    public exSprite arrowSprite;
    public exSprite iconSprite;
    public CustomButton iconBtn;

    /// <summary>
    /// Uses _weapon cast to an int as an index into WeaponManager's weapons to get the cat avatar,
    /// and copies the given subship sprite's frame. Two independent flags follow. _catInTeam sets
    /// the subship tint, the icon, the arrow colour and iconBtn's callback; _catBought sets the cat
    /// tint and the unknown label.
    /// </summary>
    public virtual void SetInfo(WeaponType _weapon, exSprite _subshipSprite, bool _catInTeam, bool _catBought, Boo.Lang.ICallable _iconReleaseFunc)
    {
        var wm = WeaponManager.Instance();

        if (this.catSprite != null)
            this.catSprite.SetSprite(wm.weapons[(int)_weapon].GetAvatar().atlas, wm.weapons[(int)_weapon].GetAvatar().index, true);

        if (_subshipSprite != null && this.subshipSprite != null)
            this.subshipSprite.SetSprite(_subshipSprite.atlas, _subshipSprite.index, true);

        if (_catInTeam)
        {
            this.ShowSubship();
            this.iconSprite.gameObject.SetActive(true);
            this.arrowSprite.color = new UnityEngine.Color(0f, 1f, 0.5882353f);
            this.iconBtn.releaseFunc = _iconReleaseFunc;
        }
        else
        {
            this.HideSubship();
            this.iconSprite.gameObject.SetActive(false);
            this.arrowSprite.color = new UnityEngine.Color(0.15686275f, 0.32156864f, 0.4117647f);
            // Cleared so this button does not keep a callback set by an earlier in-team SetInfo
            // call.
            this.iconBtn.releaseFunc = null;
        }

        if (_catBought)
            this.ShowCatSlot();
        else
            this.HideCatSlot();
    }

    /// <summary>
    /// Bought: the cat is drawn at full white with alpha 1, and the unknown label is hidden.
    /// </summary>
    private void ShowCatSlot()
    {
        this.catSprite.color = UnityEngine.Color.white;

        float _a = 1;

        var catSpriteColor = this.catSprite.color;
        float _a_0; catSpriteColor.a = _a_0 = _a;
        UnityEngine.Color color; this.catSprite.color = color = catSpriteColor;

        this.unknownText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Not bought: the cat is tinted black at 0.4 alpha, and the unknown label is shown.
    /// </summary>
    private void HideCatSlot()
    {
        this.catSprite.color = UnityEngine.Color.black;

        float _a = 0.400f;

        var catSpriteColor = this.catSprite.color;
        float _a_1; catSpriteColor.a = _a_1 = _a;
        UnityEngine.Color color; this.catSprite.color = color = catSpriteColor;

        this.unknownText.gameObject.SetActive(true);
    }

    private void ShowSubship()
    {
        this.subshipSprite.color = new UnityEngine.Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Uses the same black, about 0.59 alpha tint that UISubshipIcon uses for dim slots.
    /// </summary>
    private void HideSubship()
    {
        this.subshipSprite.color = new UnityEngine.Color(0, 0, 0, 0.5882353f);
    }
}
