/*
 * VideoAdapter gives video ad sources a common interface keyed by a placement string: CacheVideo
 * preloads, HasVideo queries and ShowVideo plays. It also has Unity lifecycle hooks and two
 * outcome callback fields. The subclasses here override these with empty bodies, and every
 * HasVideo returns false, so no adapter reports a video as ready. SPVideoAdapter adds nothing and
 * uses the base defaults.
 */
using System;

[System.Serializable]
public class ADCVideoAdapter : VideoAdapter
{
    private string ADCAppId;
    private string ADCZoneId;
    private string catSlot_ZoneId;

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

    private void OnVideoStarted()
    {
    }

    private void OnVideoFinished(bool ad_was_shown)
    {
    }

    private void OnAdAvailabilityChange(bool available, string zone_id)
    {
    }
}

[System.Serializable]
public class CBVideoAdapter : VideoAdapter
{
    private bool videoFinished;

    public override void OnEnable()
    {
    }

    public override void OnDisable()
    {
    }

    public override void Start()
    {
    }

    public override void CacheVideo(string location)
    {
    }

    public override void ShowVideo(string location)
    {
    }

    public override bool HasVideo(string location)
    {
        return false;
    }
}

[System.Serializable]
public class DMVideoAdapter : VideoAdapter
{
    public override void OnEnable()
    {
    }

    public override void OnDisable()
    {
    }

    /// <summary>
    /// Unity calls Awake before OnEnable and Start; only DMVideoAdapter declares it.
    /// </summary>
    public virtual void Awake()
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

[System.Serializable]
public class SPVideoAdapter : VideoAdapter
{
}

[System.Serializable]
public class VideoAdapter : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Meant to be assigned by a caller to learn a video's outcome; no method in these adapters
    /// invokes them.
    /// </summary>
    public Boo.Lang.ICallable finishVideoWithSuccess;
    public Boo.Lang.ICallable finishVideoWithFailure;

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void CacheVideo(string placement)
    {
    }

    /// <summary>
    /// Default for subclasses that do not override it, such as SPVideoAdapter.
    /// </summary>
    public virtual bool HasVideo(string placement)
    {
        return false;
    }

    public virtual void ShowVideo(string placement)
    {
    }
}
