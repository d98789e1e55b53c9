/*
 * Moves a UI element 45 units down at start when the safe area is shorter than the screen or the
 * device matches a notch list.
 */
using UnityEngine;

public class TopPosition : MonoBehaviour {
    private string[] devicesWithNotch = {
        // iPhone
        "iPhone X",
        "iPhone XS",
        "iPhone XS Max",
        "iPhone XR",

        // Android
        "ZenFone 5",
        "ZenFone 5z",
        "Pixel 3 XL",
        "P20",
        "P20 Plus",
        "P20 Lite",
        "ANE-LX1",
        "INE-LX1",
        "Honor 10",
        "Nova 3",
        "Nova 3i",
        "S9",
        "G7",
        "LM-Q910",
        "LM-G710",
        "LM-V405",
        "6.1 Plus",
        "7.1",
        "A6003",
        "A6000",
        "A6010",
        "A6013",
        "R15",
        "F7",
        "U18",
        "Aquos S3",
        "V9",
        "X21",
        "MI 8",
        "POCO F1",
        "POCOPHONE F1",
        "Redmi 6 Pro",
        "Mi A2 Lite",
    };

    private bool IsNotchDevice() {
        var deviceModel = SystemInfo.deviceModel;
        var deviceName = SystemInfo.deviceName;

        // Matching is by substring, so short entries such as "S9" or "7.1" match any model or name
        // containing them.
        for (var i = 0; i < devicesWithNotch.Length; ++i) {
            if (deviceModel.Contains(devicesWithNotch[i]) || deviceName.Contains(devicesWithNotch[i]))
                return true;
        }

        return false;
    }

    void Start() {
        var anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        if (Screen.safeArea.height < Screen.height || IsNotchDevice()) {
            // Lowers y by 45: (0, -20) becomes (0, -65).
            anchoredPosition += Vector2.up * -45;
            // anchoredPosition is a struct copy, so the change only applies once it is assigned
            // back.
            GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        }
    }
}
