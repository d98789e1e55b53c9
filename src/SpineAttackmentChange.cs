using UnityEngine;

/// <summary>
/// Sets the guardian model's attachments from its data (recorded as slot names).
/// </summary>
public class SpineAttackmentChange : MonoBehaviour
{
    public string[] attachments;

    public void InitCommon(ManagerData data)
    {
        attachments = new[] { "hair_common_" + data.GetHair(), "eyes_" + data.eyes, "nose_" + data.nose };
    }

    public void Init(ManagerData data)
    {
        attachments = new[]
        {
            "hair_" + data.GetHair(), "eyes_" + data.eyes, "nose_" + data.nose, "body_" + data.body, "hip_" + data.hip
        };
    }
}
