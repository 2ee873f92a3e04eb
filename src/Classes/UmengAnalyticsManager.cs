/*
 * Scene singleton whose Instance finds the component once and caches it. Every event hook below,
 * from app start through tutorial taps to level start, finish, success and fail, has an empty
 * body, so calling one has no effect.
 */
using System;
using UnityEngine;

[Serializable]
public class UmengAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Stays null when the scene has no such component, and Instance then returns null.
    /// </summary>
    [NonSerialized] static UmengAnalyticsManager instance;

    public static UmengAnalyticsManager Instance()
    {
        if (instance == null) instance = FindObjectOfType(typeof(UmengAnalyticsManager)) as UmengAnalyticsManager;
        return instance;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void AppStart()
    {
    }

    public virtual void TapStartInTitleMenu()
    {
    }

    public virtual void TapOKInGameTutorial()
    {
    }

    public virtual void TapPresentButtonInTutorial()
    {
    }

    public virtual void TapGetFreePresentInTutorial()
    {
    }

    public virtual void TapSelectLevelInTutorial()
    {
    }

    public virtual void TapLevelOneInTutorial()
    {
    }

    public virtual void TapCatSelectInTutorial()
    {
    }

    public virtual void TapGameStartInTutorial()
    {
    }

    public virtual void FinishLevelOne()
    {
    }

    public virtual void TapCatMenuInTutorial()
    {
    }

    public virtual void TapDailyRewardOK()
    {
    }

    public virtual void LevelStart()
    {
    }

    public virtual void LevelFinish()
    {
    }

    public virtual void LevelSuccess()
    {
    }

    public virtual void LevelFail()
    {
    }

}
