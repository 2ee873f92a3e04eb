/*
 * The two PlayHaven components have empty Main bodies. UpsightManager adds only a static accessor
 * that finds its scene instance and caches it.
 */
using System;

[System.Serializable]
public class OnPlayHavenPurchase : UnityEngine.MonoBehaviour
{
    public virtual void Main()
    {
    }
}

[System.Serializable]
public class OnPlayHavenRewards : UnityEngine.MonoBehaviour
{
    public virtual void Main()
    {
    }
}

[System.Serializable]
public class UpsightManager : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    private static UpsightManager instance;

    /// <summary>
    /// Returns null when the scene has none and searches again on the next call.
    /// </summary>
    public static UpsightManager Instance()
    {
        if (instance == null)
            instance = ((UpsightManager)UnityEngine.Object.FindObjectOfType(typeof(UpsightManager)));
        return instance;
    }

    public virtual void Main()
    {
    }
}
