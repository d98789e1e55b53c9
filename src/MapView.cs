using UnityEngine;

/// <summary>The map of reset buildings shown in the main scene; mapCamera draws it.</summary>
public class MapView : MonoBehaviour
{
    public Camera mapCamera;
}
