/*
 * Loads the analytics prefab once, keeps it alive across scene loads, and forwards each event to
 * it.
 */
using UnityEngine;

public class AnalyticsManager : SingletonWithoutMono<AnalyticsManager>
{
    GoogleAnalyticsV4 ga;

    public AnalyticsManager()
    {
        ga = AssetBundleManager.Instance.GetAssetBundleData<GoogleAnalyticsV4>("Analytics/GAv4", true, ".prefab");

        Object.DontDestroyOnLoad(ga);
    }

    public void SendEvent(string category, string action, string label, long value)
    {
        ga.LogEvent(category, action, label, value);
    }
}
