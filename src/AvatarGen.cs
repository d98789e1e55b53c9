using UnityEngine;

/// <summary>
/// A guardian's portrait: records the parts it is drawn from.
/// </summary>
public class AvatarGen : MonoBehaviour
{
    public int hair;
    public int eyes;
    public int nose;
    public int body;
    public int hip;

    public void Init(ManagerData data)
    {
        hair = data.GetHair();
        eyes = data.eyes;
        nose = data.nose;
        body = data.body;
        hip = data.hip;
    }
}
