/*
 * Shows a pooled floating text: each Init call sets its text and color, plays a fly animation,
 * then returns the object to the "UI" pool after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDamage : MonoBehaviour
{
    public Animation anim;
    public Text textDisplay;

    public void Init(string text, Color clr, float timeOut = 1)
    {
        textDisplay.text = text;
        textDisplay.color = clr;
        anim.Play("text_fly2");
        // Drops any despawn still pending from this object's previous use.
        CancelInvoke();
        Invoke("Deactive", timeOut);
    }

    public void InitUpgrade(string text, Color clr)
    {
        textDisplay.text = text;
        textDisplay.color = clr;
        anim.Play("text_fly3");
        CancelInvoke();
        Invoke("Deactive", 1);
    }

    void Deactive()
    {
        MyPool.DespawnObj("UI", transform);
    }
}
