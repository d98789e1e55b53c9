/// <summary>Remote-config flags: a value above 0 shows an interstitial at that point.</summary>
[System.Serializable]
public class ForceAdsConfig
{
    public int isForceOfflineMode;
    public int isForceFightMonster;
}
