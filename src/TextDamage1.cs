/*
 * Same pooled floating text as the Text-based version but drawn with a TextMeshPro component; Init
 * sets text and color, animates, and despawns to "UI" later.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextDamage1 : MonoBehaviour
{
    public Animation anim;
    public TextMeshPro textDisplay;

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
