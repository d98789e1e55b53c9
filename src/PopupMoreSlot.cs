/*
 * Sells extra guardian slots for a video or for cash. Each path raises a pref counter, and then
 * AddSlot has the popup manager reset its slots and closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// More guardian slots: a video adds one free slot (up to MAX_FREE); cash buys a block of five
/// ("buy_slot") plus one bonus slot ("bonus_slot"). PopupManager.GetMaxManagerSlot adds them up.
/// </summary>
public class PopupMoreSlot : MonoBehaviour
{
    private const int MAX_FREE = 5;
    public int price = 50;
    public Text textPrice;
    public GameObject btVideo;

    public void OnActive()
    {
        gameObject.SetActive(true);
        textPrice.text = price.ToString();
        // The video button is hidden once five free slots have been earned.
        btVideo.SetActive(Constant.GetIntPref("free_slot", 0) < MAX_FREE);
        GameManager.instance.SetPopup(gameObject);
    }

    public void OnVideoClick()
    {
        // The request is logged before the checks, so refused attempts are counted too.
        ObdetecSDK.OnRewardRequest("MoreSlot", AdManager.IsReady());
        if (Constant.GetIntPref("free_slot", 0) >= MAX_FREE || !AdManager.IsReady())
        {
            GameManager.instance.ShowMessage(AdManager.IsReady() ? "No more free slots" : "Video is not ready");
            return;
        }
        AdManager.ShowRewardVideo(() => AddSlot("free_slot"), null, "more_slot", "MoreSlot");
    }

    public void OnBuyClick()
    {
        if (VangManager.GetInstance().TotalTien < price)
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("not_enough_money"));
            return;
        }
        // One purchase costs price in cash (50 by default) and raises both bonus_slot and buy_slot
        // by one.
        VangManager.GetInstance().TotalTien -= price;
        Constant.SetIntPref("bonus_slot", Constant.GetIntPref("bonus_slot", 0) + 1);
        AddSlot("buy_slot");
    }

    void AddSlot(string key)
    {
        Constant.SetIntPref(key, Constant.GetIntPref(key, 0) + 1);
        GameManager.instance.popupManager.ResetSlot();
        OnBack();
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
