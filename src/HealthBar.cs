using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A monster's health bar.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public Image fill;

    public void UpdateHpInstance(float value)
    {
        fill.fillAmount = value;
    }
}
