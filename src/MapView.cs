using UnityEngine;

/// <summary>The map of reset buildings, in the main scene and in SceneMap; mapCamera draws it.</summary>
public class MapView : MonoBehaviour
{
    public static MapView instance;
    public Camera mapCamera;

    void Awake()
    {
        instance = this;
    }
}
