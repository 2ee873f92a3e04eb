using System;
using UnityEngine;

[Serializable]
public class ComboShip : SecondaryShip
{
    public EquipSlot equipSlot;

    public WeaponType weaponType;

    public GameObject fakeComboShip;

    public ComboShip()
    {
        weaponType = WeaponType.None;
    }

    public override void Awake()
    {
        base.Awake();
        equipSlot.drag.empty = true;
        fakeComboShip.SetActive(false);
    }

    public override void Init(SecondaryShipPos posInfo)
    {
        if (weaponType == WeaponType.None) return;

        base.Init(posInfo);
    }

    public override void Hide()
    {
        // Ignored before Init has run, so an uninitialised ship never starts the tween or the slot
        // cleanup.
        if (!hasInit) return;

        isHiding = true;
        isAnimating = true;

        LockWeapon();

        // The real ship is disabled and moved back at once; the slide-out that players see is
        // played by the fake copy, and AfterHide re-enables the ship.
        enabled = false;
        fakeComboShip.transform.position = myTransform.position;
        myTransform.position = startPos.position;
        fakeComboShip.SetActive(true);

        iTween.MoveTo(fakeComboShip, iTween.Hash(
                          "time", HIDE_TIME,
                          "islocal", true,
                          "position", hidePos.position,
                          "ignoretimescale", true,
                          "easetype", iTween.EaseType.easeInQuart,
                          "oncompletetarget", gameObject,
                          "oncomplete", "AfterHide"
                      ));

        CleanEquipSlot();
    }

    public override void AfterHide()
    {
        base.AfterHide();
        fakeComboShip.SetActive(false);
        enabled = true;
        gameObject.SetActive(true);
    }

    public override void SetWeapon(WeaponType _weaponType)
    {
        weaponType = _weaponType;
        InitEquipSlot();
    }

    private void InitEquipSlot()
    {
        GameManager gameManager = GameManager.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        InputManager im = InputManager.Instance();

        if (weaponType == WeaponType.None) return;

        equipSlot.weapon = WeaponManager.Instance().GetWeapon(weaponType);

        // Any previous cat object is destroyed before the prefab is spawned, so the slot holds
        // only the newest cat.
        if (equipSlot.weaponObj) Destroy(equipSlot.weaponObj);
        equipSlot.weaponObj = (GameObject)(Instantiate(equipSlot.weapon.prefab, equipSlot.transform.position + new Vector3(0, 0, -0.5f), equipSlot.transform.rotation));

        equipSlot.cat = (CatController)(equipSlot.weaponObj.GetComponent(typeof(CatController)));
        equipSlot.weaponObj.transform.parent = equipSlot.transform;
        equipSlot.weaponObj.transform.localPosition = new Vector3(0, 0, -0.5f);
        equipSlot.cat.dieFunc = Hide;

        equipSlot.drag.empty = false;
        equipSlot.cat.Init(equipSlot.weapon.type);

        if (gameManager.HasCat(equipSlot.weapon.type))
            equipSlot.cat.LevelUp(GameManager.Instance().GetCatLevel(equipSlot.weapon.type));
        else
            equipSlot.cat.LevelUp(weaponManager.weapons[(int)equipSlot.weapon.type].GetLevel());

        equipSlot.cat.LifeTime = weaponManager.catLife;
        equipSlot.cat.SetTarget(im.target);
    }

    private void CleanEquipSlot()
    {
        equipSlot.SellWithoutCheckCombine();
        equipSlot.cat = null;
        weaponType = WeaponType.None;
    }

    public override void Update()
    {
        base.Update();
        if (equipSlot.weaponObj != null) equipSlot.drag.empty = false;
    }
}
