/*
 * Runs the expedition screen. Init uses the expedition_status pref to choose between the offer
 * list and ExpeditionProcessing. For the list, it rerolls or reloads the offer cards and counts
 * down to the next reroll, which comes every RESET_TIME seconds and is stored as expedition_time.
 * The refresh price follows the minutes left, and paying it or watching a rewarded video rerolls
 * early. Each slot's offer is kept in an "expedition" + index pref, which SaveItem writes after
 * every roll or load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionView : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static ExpeditionView instance;
    /// <summary>
    /// Two hours between rerolls.
    /// </summary>
    const int RESET_TIME = 7200;
    public ExpeditionItem[] listItems;

    public Text textTime, textTime1;
    public Text textPriceRefresh;
    private int priceRefresh;
    /// <summary>
    /// Time of the next automatic reroll.
    /// </summary>
    System.DateTime expeditionTime;

    public GameObject prepareView;

    /// <summary>
    /// Rich-text template; {0} receives the countdown or "Refreshing".
    /// </summary>
    const string tmpTime = "Remaining Time: <color='#3E70FF'>{0}</color>";

    public GameObject popupBg;
    public GameObject resetView;
    public Text textPriceSkip;
    public Image bgRefresh, bgRefresh1;

    public ExpeditionDetail detailView;
    public ExpeditionProcessing processingView;
    public PopupManagerExpedition popupManagerEx;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Locked slots show the lock view and hold no offer, so SaveItem stores them as empty.
    /// </summary>
    public void NewItems()
    {
        for (int i = 0; i < listItems.Length; i++)
        {
            if (listItems[i].CanStart())
            {
                InitItem(i);
            }
            else
            {
                listItems[i].Lock();
            }
        }
    }

    public void SaveItem()
    {
        for (int i = 0; i < listItems.Length; i++)
        {
            string data = listItems[i].ToData();
            Constant.SetStringPref("expedition" + i, data);
        }
    }

    /// <summary>
    /// A saved offer is shown without checking CanStart; only slots with nothing saved are rolled
    /// or locked.
    /// </summary>
    public void LoadItems()
    {
        for (int i = 0; i < listItems.Length; i++)
        {
            string data = Constant.GetStringPref("expedition" + i, string.Empty);
            if (!data.Equals(string.Empty))
            {
                ExpeditionData expeditionData = ExpeditionData.FromJson(data);
                listItems[i].Init(expeditionData);
            }
            else if (listItems[i].CanStart())
            {
                InitItem(i);
            }
            else
            {
                listItems[i].Lock();
            }
        }
    }

    /// <summary>
    /// Status 0 means no expedition is running. Offers are rerolled when no refresh time exists or
    /// when it has passed; otherwise the saved offers are reloaded and saved again, so an offer rolled
    /// for a slot unlocked since is kept too.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        GameManager.instance.SetPopup(this.gameObject);
        int status = Constant.GetIntPref("expedition_status", 0);
        if (status == 0)
        {
            prepareView.SetActive(true);
            processingView.gameObject.SetActive(false);
            string data = Constant.GetStringPref("expedition_time", string.Empty);
            if (data == string.Empty)
            {
                NewItems();
                SaveItem();
                expeditionTime = System.DateTime.Now.AddSeconds(RESET_TIME);
                Constant.SetStringPref("expedition_time", expeditionTime.ToString("s"));
            }
            else
            {
                expeditionTime = System.Convert.ToDateTime(data);
                if (System.DateTime.Compare(expeditionTime, System.DateTime.Now) <= 0)
                {
                    NewItems();
                    SaveItem();
                    expeditionTime = System.DateTime.Now.AddSeconds(RESET_TIME);
                    Constant.SetStringPref("expedition_time", expeditionTime.ToString("s"));
                }
                else
                {
                    LoadItems();
                    SaveItem();
                }
            }
            // Stops any earlier countdown before starting one, so opening the screen again still
            // runs a single timer.
            StopAllCoroutines();
            StartCoroutine(UpdateTime());
        }
        else
        {
            prepareView.SetActive(false);
            processingView.gameObject.SetActive(true);
            processingView.Init();
            // The offer countdown stops while an expedition is running.
            StopAllCoroutines();
        }
    }

    void SetPriceRefresh(int price)
    {
        // Writes the label only when the price changes.
        if (priceRefresh != price)
        {
            priceRefresh = price;
            textPriceRefresh.text = priceRefresh.ToString();
        }
    }

    IEnumerator UpdateTime()
    {
        while (true)
        {
            System.TimeSpan ts = expeditionTime - System.DateTime.Now;
            string tmp = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            textTime.text = tmp;
            textTime1.text = string.Format(tmpTime, tmp);
            // The price is one per started five minutes: 47.5 minutes left gives 9.5, rounded up
            // to 10.
            SetPriceRefresh(Mathf.CeilToInt((float)ts.TotalMinutes / 5));

            if (ts.TotalSeconds <= 0)
            {
                // On reaching zero, the offers are rerolled and the timer restarts; the label
                // shows Refreshing for that tick.
                NewItems();
                SaveItem();
                expeditionTime = System.DateTime.Now.AddSeconds(RESET_TIME);
                Constant.SetStringPref("expedition_time", expeditionTime.ToString("s"));
                tmp = "Refreshing";
                textTime.text = tmp;
                textTime1.text = string.Format(tmpTime, tmp);
            }
            else
            {
                textTime.text = tmp;
                textTime1.text = string.Format(tmpTime, tmp);
                SetPriceRefresh(Mathf.CeilToInt((float)ts.TotalMinutes / 5));
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(this.gameObject);
    }

    public void InitItem(int index)
    {
        // Rolls 0..999. Slot 0 is 70% common and 30% rare; slot 1 is 60% common, 35% rare and 5%
        // epic; slot 2 is 50% common, 40% rare and 10% epic. Other indexes get no offer.
        int result = Random.Range(0, 1000);
        if (index == 0)
        {
            if (result < 700)
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.COMMON);
            }
            else
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.RARE);
            }
        }
        else if (index == 1)
        {
            if (result < 600)
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.COMMON);
            }
            else if (result < 950)
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.RARE);
            }
            else
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.EPIC);
            }
        }
        else if (index == 2)
        {
            if (result < 500)
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.COMMON);
            }
            else if (result < 900)
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.RARE);
            }
            else
            {
                listItems[index].Init(ExpeditionItem.EXPEDITION_TYPE.EPIC);
            }
        }
    }

    public void OnRefreshClick()
    {
        popupBg.SetActive(true);
        detailView.gameObject.SetActive(false);
        resetView.SetActive(true);
        // The button sprites from GameManager.buttonGray depend on whether TotalTien covers the
        // current price.
        if (VangManager.GetInstance().TotalTien >= priceRefresh)
        {
            bgRefresh.sprite = GameManager.instance.buttonGray[6];
            bgRefresh1.sprite = GameManager.instance.buttonGray[7];
        }
        else
        {
            bgRefresh.sprite = GameManager.instance.buttonGray[0];
            bgRefresh1.sprite = GameManager.instance.buttonGray[1];
        }
        GameManager.instance.SetPopup(popupBg);

        ObdetecControl.LogEvent("Click Refresh", "610007");
    }

    public void OnFinishNow()
    {
        // Does nothing when the balance is short; otherwise it deducts the price and rerolls just
        // as the timer would.
        if (VangManager.GetInstance().TotalTien >= priceRefresh)
        {
            VangManager.GetInstance().TotalTien -= priceRefresh;
            NewItems();
            SaveItem();
            expeditionTime = System.DateTime.Now.AddSeconds(RESET_TIME);
            Constant.SetStringPref("expedition_time", expeditionTime.ToString("s"));
            OnBackPopup();
        }
    }

    public void OnRefreshAds()
    {
        ObdetecSDK.OnRewardRequest("RefreshExpedition", AdManager.IsReady());

        if (AdManager.IsReady())
        {
            AdManager.ShowRewardVideo(OnAdsSkipDone, null, "refresh", "RefreshExpedition");
        }
    }

    void OnAdsSkipDone()
    {
        // 6400 minutes is far more than RESET_TIME's 120, so the stored time always lands in the
        // past and a running countdown rerolls on its next tick.
        expeditionTime = expeditionTime.AddMinutes(-6400);
        Constant.SetStringPref("expedition_time", expeditionTime.ToString("s"));

        OnBackPopup();
        GameManager.instance.ShowMessage("New expedition time -30m");
    }

    public void OnBackPopup()
    {
        popupBg.SetActive(false);
        detailView.gameObject.SetActive(false);
        resetView.SetActive(false);
        GameManager.instance.SetPopup(popupBg);
    }

    public void OnDetailClick(ExpeditionItem data)
    {
        popupBg.SetActive(true);
        // Fills the detail view from the clicked card and shows it over the shared popup
        // background.
        detailView.Init(data);
        GameManager.instance.SetPopup(popupBg);
    }
}
