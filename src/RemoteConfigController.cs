/*
 * Builds one shared config object on first request. It parses the "remote_config" text resource
 * with JsonUtility and copies the parsed version code, forced-ads settings and ad limits onto that
 * object.
 */
using UnityEngine;

/// <summary>
/// Remote config: the defaults in Resources/remote_config.json (no remote service on this machine).
/// </summary>
public class RemoteConfigController
{
    [System.Serializable]
    class Values
    {
        public int versionCode;
        public ForceAdsConfig forceAds = new ForceAdsConfig();
        public List_DALVEREX_AdsLimied adsLimited;
    }

    static RemoteConfigController instance;
    public int _VersionCode;
    public ForceAdsConfig forceAds;
    public List_DALVEREX_AdsLimied adsLimited;

    public static RemoteConfigController GetInstance()
    {
        // Loading happens once; later calls return the same object without reading the resource
        // again.
        if (instance == null)
        {
            instance = new RemoteConfigController();
            TextAsset asset = Resources.Load("remote_config") as TextAsset;
            Values v = asset != null ? JsonUtility.FromJson<Values>(asset.text) : new Values();
            instance._VersionCode = v.versionCode;
            instance.forceAds = v.forceAds ?? new ForceAdsConfig();
            // Copied as parsed, so it stays null when the resource is missing.
            instance.adsLimited = v.adsLimited;
        }
        return instance;
    }
}
