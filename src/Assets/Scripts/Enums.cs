/*
 * Declares the serializable enumerations that name the game's modes, missions, rewards, enemies,
 * weapons, items and menu states, each with explicit integer values. Unity stores enum fields as
 * their underlying integers, so changing a number here changes how any already-serialized field
 * reads back. Most enums number their members from zero in sequence. Several also carry an
 * out-of-range sentinel such as 99, 100 or 999. A default-initialized field of those types holds
 * 0, which is a real member rather than the sentinel.
 */
using System;

[Serializable]
public enum BossPart
{
    MachineGun = 0,
    Missile = 1,
}

[Serializable]
public enum CatFood
{
    Cookie = 0,
    Can = 1,
    Salmon = 2,
}

[Serializable]
public enum ChestType
{
    /// <summary>
    /// Unlike the sentinels in FoodType, ItemType and others, None is 0 here, so an unset ChestType
    /// field already reads as None.
    /// </summary>
    None = 0,
    Coin = 1,
    Fish = 2,
    Item = 3,
}

[Serializable]
public enum DayTime
{
    Day = 0,
    Dusk = 1,
    Night = 2,
}

[Serializable]
public enum EMissionType
{
    /// <summary>
    /// Values run contiguously from 0 to 32, so the largest mission index is UseSpecificShip at 32.
    /// </summary>
    KillEnemies = 0,
    EarnCoins = 1,
    FlyDistance = 2,
    CannonFired = 3,
    CrashEnemies = 4,
    FlyTime = 5,
    UseCats = 6,
    DiscardCats = 7,
    SurviveShipHit = 8,
    FlyDistanceNoShooting = 9,
    FlyDistanceNoRepairing = 10,
    TotalComboCount = 11,
    ComboChain = 12,
    ShipLevel = 13,
    GameoverContinue = 14,
    ExchangeCat = 15,
    CatsLevel = 16,
    UseItem = 17,
    NewCat = 18,
    NewShip = 19,
    FrozenKillEnemies = 20,
    KillEnemiesWithWeapon = 21,
    AllKill = 22,
    FinishLevel = 23,
    FreezeEnemy = 24,
    NoCatDie = 25,
    NoCannonFired = 26,
    HPPercentLeft = 27,
    NotUseWeapon = 28,
    LessEnemyCrash = 29,
    FinishLevelInTime = 30,
    UseSpecificCat = 31,
    UseSpecificShip = 32,
}

[Serializable]
public enum ERewardType
{
    Coins = 0,
    Fish = 1,
    Item = 2,
    Stamina = 3,
    Exp = 4,
}

[Serializable]
public enum EnemyPath
{
    Straight = 0,
    Sin = 1,
    UpDownPath = 2,
    ThrowPath = 3,
    ZPath = 4,
    ThrowPath2 = 5,
    Straight2 = 6,
    Boss01 = 7,
    Boss01Enemy = 8,
    RunPath = 9,
    SnakePath = 10,
    RunUpPath = 11,
    RunDownPath = 12,
    TestPath = 13,
    RunUpPath2 = 14,
    RunDownPath2 = 15,
    RunSnakePath = 16,
    RunBackPath = 17,
    RunBackPath2 = 18,
    RunBackSin = 19,
    RunBackCircle = 20,
    FleetPath = 21,
    FleetPath2 = 22,
    BombPath = 23,
}

[Serializable]
public enum EnemyType
{
    /// <summary>
    /// EnemyBomb is 0, so an uninitialized EnemyType field reads as EnemyBomb, not None.
    /// </summary>
    EnemyBomb = 0,
    EnemyBoss01 = 1,
    EnemyMissile = 2,
    EnemyMSGun = 3,
    EnemyJetpack = 4,
    EnemyBomber = 5,
    EnemySnowman = 6,
    EnemyBomb2 = 7,
    EnemyBoss05_Bomb = 8,
    TutorialEnemy = 9,
    EnemyRockBig = 10,
    EnemyMine = 11,
    EnemyMGGun2 = 12,
    /// <summary>
    /// The placeholder name is kept at 13 so the entries after it keep their numbers.
    /// </summary>
    NotUse4 = 13,
    EnemyBoss02_Weapon = 14,
    EnemyBoss03_Beam = 15,
    EnemyBoss04_King = 16,
    BunesShip = 17,
    EnemyRock = 18,
    EnemyMissile2 = 19,
    EnemyBoss0_NoGun = 20,
    EnemyInnerBomb = 21,
    EnemyMissile3 = 22,
    /// <summary>
    /// All and EnemyBossAll sit at 100 and 101, apart from the concrete enemies numbered 0–22, so
    /// they can never collide with a real enemy type.
    /// </summary>
    All = 100,
    EnemyBossAll = 101,
    /// <summary>
    /// The sentinel is 999; a field of this type only holds None when it is set to it explicitly.
    /// </summary>
    None = 999,
}

[Serializable]
public enum FoodType
{
    /// <summary>
    /// None is declared first but is 100, so default(FoodType) is Small (0), not None.
    /// </summary>
    None = 100,
    Small = 0,
    Medium = 1,
    Large = 2,
}

[Serializable]
public enum FreeButtonStatus
{
    show = 0,
    gray = 1,
    hide = 2,
}

[Serializable]
public enum GameMode
{
    Endless = 0,
    Arcade = 1,
    Sequences = 2,
    Tutorial = 3,
    Story = 4,
    DailyLevel = 5,
    RunEndless = 6,
}

[Serializable]
public enum HurtType
{
    None = 0,
    Beam = 1,
    Shell = 2,
    Explosion = 3,
    Suicide = 4,
    Freeze = 5,
}

[Serializable]
public enum ItemState
{
    Hide = 0,
    Locked = 1,
    OnSale = 2,
    Bought = 3,
}

[Serializable]
public enum ItemType
{
    /// <summary>
    /// None is 99 while Shield is 0, so an unassigned ItemType reads as Shield.
    /// </summary>
    None = 99,
    Shield = 0,
    Cannon = 1,
    Boost = 2,
    Armor = 3,
    Food = 4,
    Blueprint = 5,
    Fossil = 6,
}

[Serializable]
public enum LevelBgmEnum
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

[Serializable]
public enum Menu
{
    Game = 0,
    Base = 1,
    Title = 2,
    StoryModeMenu = 3,
}

[Serializable]
public enum MessageBoxType
{
    YN = 0,
    OK = 1,
    Message = 2,
    Choose = 3,
}

[Serializable]
public enum OfferwallSource
{
    TapJoy = 0,
    SponsorPay = 1,
    POPcorn = 2,
}

[Serializable]
public enum Placement
{
    catSlot = 0,
    catUpgrade = 1,
    reborn = 2,
    shipUpgrade = 3,
}

[Serializable]
public enum ScrollingDirection
{
    Vertical = 0,
    Horizontal = 1,
}

[Serializable]
public enum ShipSkillType
{
    /// <summary>
    /// As in ItemType, None is 99 and the default value 0 is Shield.
    /// </summary>
    None = 99,
    Shield = 0,
    Slot = 1,
    Health = 2,
    Boost = 3,
    Energy = 4,
    Cannon = 5,
    Armor = 6,
    Blueprint = 7,
    Fossil = 8,
}

[Serializable]
public enum ShopNetworkState
{
    Success = 0,
    Loading = 1,
    Failed = 2,
}

[Serializable]
public enum SubshipType
{
    /// <summary>
    /// The default value 0 here is Weapon, not None.
    /// </summary>
    None = 99,
    Weapon = 0,
    Repair = 1,
    Gold = 2,
}

[Serializable]
public enum TransactionState
{
    Todo = 0,
    Done = 1,
    NotDeal = 2,
}

[Serializable]
public enum TutorialStage
{
    Gameplay = 0,
    UpgradeCat = 1,
    SlotCat = 2,
    UpgradeShip = 3,
    FeedCat = 4,
    Item = 5,
    Departure = 6,
    SelectNewCat = 7,
    GetGift = 8,
    UnlockEndless = 9,
    Combat = 10,
    Encounter = 11,
}

[Serializable]
public enum TweenType
{
    Color = 0,
    BorderSize = 1,
    Speed = 2,
}

[Serializable]
public enum WeaponFlag
{
    Player = 0,
    Enemy = 1,
}

[Serializable]
public enum WeaponType
{
    BarrageLauncher = 0,
    BeamGun = 1,
    Funnel = 2,
    MachineGun = 3,
    MissleLauncher = 4,
    RepairRobot = 5,
    FrozenGun = 6,
    LaserGun = 7,
    FireGun = 8,
    Nurse = 9,
    Robot = 10,
    Dragonball = 11,
    PandaCat = 12,
    RepairCat = 13,
    RichCat = 14,
    Kitties = 15,
    /// <summary>
    /// None is 100, so a zero-initialized WeaponType is BarrageLauncher.
    /// </summary>
    None = 100,
}
