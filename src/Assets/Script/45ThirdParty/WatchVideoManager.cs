/*
 * Central point for rewarded video ads. It holds the gold and fish reward amounts, the caller
 * callbacks, one VideoAdapter per ad source with availability flags and show weights, and
 * per-placement play limits and counters. Callers reach it through the lazily cached Instance.
 * Play, the limit checks and the success and failure handlers have empty bodies, and the queries
 * return false or a default status. Its active behaviour is recaching on resume, the error dialog
 * in PlayVideo and the mute in MuteAndBlack.
 */
using System;

[System.Serializable]
public class WatchVideoManager : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    private static WatchVideoManager instance;
    public int videoGoldValue = 4000;
    public int videoFishValue = 2;
    public Boo.Lang.ICallable videoStartPlaying;
    public Boo.Lang.ICallable videoPlayedSuccess;
    public Boo.Lang.ICallable videoPlayedFailed;
    public Boo.Lang.ICallable videoBeforeMsgBox;
    public VideoAdapter SPVideo;
    private bool SPAvailable = false;
    public VideoAdapter ADCVideo;
    private bool ADCAvailable = true;
    public VideoAdapter CBVideo;
    private bool CBAvailable = false;
    public VideoAdapter YMVideo;
    public VideoAdapter DMVideo;
    /// <summary>
    /// Relative weights for choosing among the ADC, SP and CB sources; setVideoParameters takes
    /// matching arguments.
    /// </summary>
    private int ADCShowWeight = 1;
    private int SPShowWeight = 1;
    private int CBShowWeight = 1;
    /// <summary>
    /// Per-placement play caps, each paired with a play counter below; setVideoParameters takes the
    /// caps as arguments.
    /// </summary>
    private int catSlotLimit = 5;
    private int catUpgradeLimit = -1;
    private int rebornLimit = 5;
    private int shipUpgradeLimit = -1;
    private int catSlotPlayTimes;
    private int catUpgradePlayTimes;
    private int rebornPlayTimes;
    private int shipUpgradePlayTimes;
    private Placement currentPlacement;

    /// <summary>
    /// Finds the manager with FindObjectOfType on first use and caches it. If the scene has none,
    /// it returns null and searches again on the next call.
    /// </summary>
    public static WatchVideoManager Instance()
    {
        if (instance == null)
            instance = ((WatchVideoManager)UnityEngine.Object.FindObjectOfType(typeof(WatchVideoManager)));
        return instance;
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    /// <summary>
    /// Unity passes false when the app resumes, so videos are recached after returning from the
    /// background.
    /// </summary>
    public virtual void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
            this.CacheVideo();
    }

    public virtual void Start()
    {
    }

    public virtual void setVideoParameters(int _ADCShowWeight, int _SPShowWeight, int _CBShowWeight, int _catSlotLimit, int _catUpgradeLimit, int _rebornLimit, int _shipUpgradeLimit)
    {
    }

    public virtual void Play(object startFunction, object successFunction, object failedFunction, object beforeMsgBoxFunction, Placement placement)
    {
    }

    public virtual void ResetLimit()
    {
    }

    /// <summary>
    /// Returns the zero value of FreeButtonStatus.
    /// </summary>
    public virtual FreeButtonStatus GetFreeButtonStatus(Placement placement)
    {
        FreeButtonStatus status = default(FreeButtonStatus);
        return status;
    }

    private bool VideoLoaded(Placement placement)
    {
        return false;
    }

    private void isOverLimited(Placement placement)
    {
    }

    private bool isAvailble(Placement placement)
    {
        return false;
    }

    private void PlayVideo()
    {
        // Queues an OK dialog with a localized error title and text, and passes VideoFailed,
        // wrapped in a CallableAction, as its callback.
        MessageManager.Instance().AddOKMessage(Language.Get("Error", "Menu"), Language.Get("VideoAdError", "Tip"), (Boo.Lang.ICallable)new CallableAction(this.VideoFailed));
    }

    private void MuteAndBlack()
    {
        // Mutes through the Database singleton.
        Database.Instance().MuteOn();
    }

    private void CacheVideo()
    {       
    }

    private void VideoSuccess()
    {        
    }

    private void VideoFailed()
    {        
    }

    private void FinishVideoWithSuccess()
    {    
    }

    private void FinishVideoWithFailure()
    {        
    }

    public virtual void Main()
    {
    }
}

[System.Serializable]
public class YMVideoAdapter : VideoAdapter
{
    public override void OnEnable()
    {
    }

    public override void OnDisable()
    {
    }

    public override void Start()
    {
    }

    public override void CacheVideo(string placement)
    {
    }

    public override bool HasVideo(string placement)
    {
        return false;
    }

    public override void ShowVideo(string placement)
    {
    }

    public virtual void OnVideoFinishSuccess()
    {
    }

    public virtual void OnVideoFinishFailure()
    {
    }
}
