using UnityEngine;

/// <summary>Sound is not played on this machine; each sound is logged as "[sound] name".</summary>
public static class SoundManager
{
    public static void PlaySound(string name)
    {
        Debug.Log("[sound] " + name);
    }
}
