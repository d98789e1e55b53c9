/*
 * Reusable yes/no dialog. Init sets the texts and stores both callbacks, either of which may be
 * null. Each button hides and unregisters the popup before it runs its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupConfirm : MonoBehaviour
{
    private System.Action yes;
    private System.Action no;
    public Text textTitle;
    public Text textMess;

    public void Init(string title, string mess, System.Action OnYes, System.Action OnNo)
    {
        SoundManager.PlaySound("popup");
        gameObject.SetActive(true);
        textTitle.text = title;
        textMess.text = mess;
        yes = OnYes;
        no = OnNo;
        GameManager.instance.SetPopup(gameObject);
    }

    public void OnYesClick()
    {
        // Closing first lets the callback open another popup, including this one, without it being
        // hidden again.
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        if (yes != null)
        {
            yes.Invoke();
        }
    }

    public void OnNoClick()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        if (no != null)
        {
            no.Invoke();
        }
    }
}
