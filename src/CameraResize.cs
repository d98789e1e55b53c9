/*
 * Sets the vertical field of view so a width of 10 fits at distance 10 for any aspect ratio. It
 * then logs the main page opening.
 */
using UnityEngine;

public class CameraResize : MonoBehaviour
{
    Camera thisCam;
    void Start()
    {
        thisCam = GetComponent<Camera>();
        float width = 10;
        float height = 10;
        float widthNeeded = width / thisCam.aspect;
        float halfAngleVertical = widthNeeded / (2 * height);
        // Aspect 0.5 gives 20 / 20 = 1, atan 45°, so the FOV is 90°.
        float verticalFOV = Mathf.Atan(halfAngleVertical) * 2 / Mathf.Deg2Rad;
        thisCam.fieldOfView = verticalFOV;
        if (ObdetecControl.instance != null)
        {
            ObdetecControl.instance.LogMainPage();
        }
        ObdetecControl.LogEvent("main interface open", "100100");
    }
}
