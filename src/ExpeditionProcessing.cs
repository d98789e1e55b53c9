/*
 * Shows the running expedition and pays it out. Init rebuilds the offer from the expedition_data
 * and expedition_start prefs, fills in the tier art, the reward icons and up to three assigned
 * managers, and starts a countdown to the finish time. OnChangeBonus sums the managers' bonuses
 * into totalBonus. A rewarded video pulls the finish time 30 minutes earlier, and once the time
 * has passed OnGetReward frees the managers, opens the chest with bonus-scaled rewards and sends
 * ExpeditionView back to offer selection. The countdown and the ad callback share expeditionTime,
 * so a shortened time shows on the next tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionProcessing : MonoBehaviour
{
    public Image bg, bg1;
    public Text textTitle, textTime, textTotalBonus, textPrice;
    public Transform listReward;
    public Transform listManager;
    private int totalBonus;

    private ExpeditionData data;
    private List<BtManagerExpedition> listBt;

    public Image btBg1, btBg2;
    public GameObject btAds;
    public GameObject btFinish;
    public GameObject btReward;

    public Sprite[] listBg;
    public Color[] listBgColor;

    public Transform guardianView;

    System.DateTime expeditionTime;
    bool isDone;
    int priceFinish;

    public void Init()
    {
        string data = Constant.GetStringPref("expedition_data", string.Empty);
        // expedition_start holds the finish time, which is compared against now below.
        string time = Constant.GetStringPref("expedition_start", string.Empty);
        if (data != string.Empty)
        {
            this.data = ExpeditionData.FromJson(data);
        }
        else
        {
            // Without a saved offer or finish time, Init returns before listBt or any views are
            // built.
            return;
        }

        if (time != string.Empty)
        {
            expeditionTime = System.Convert.ToDateTime(time);
        }
        else
        {
            return;
        }

        isDone = false;
        // A finish time equal to now already counts as done.
        if (System.DateTime.Compare(expeditionTime, System.DateTime.Now) <= 0)
        {
            isDone = true;
        }

        btAds.SetActive(!isDone);
        btReward.SetActive(isDone);

        if (!isDone)
        {
            // StartCoroutine needs this object to be active; ExpeditionView.Init activates it
            // before calling Init.
            StartCoroutine(UpdateTime());
        }

        switch (this.data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                textTitle.text = "Common Expedition";
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                textTitle.text = "Rare Expedition";
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                textTitle.text = "Epic Expedition";
                break;
        }
        // Shows the planned length, e.g. 10800 / 3600 = 3h.
        textTime.text = this.data.timeLoad / 3600 + "h";
        bg.sprite = listBg[(int)this.data.type];
        bg1.color = listBgColor[(int)this.data.type];
        for (int i = 0; i < listReward.childCount; i++)
        {
            Transform item = listReward.GetChild(i);
            if (item.gameObject.activeSelf)
            {
                MyPool.DespawnObj("UI", item);
            }
        }
        for (int i = 0; i < this.data.listType.Length; i++)
        {
            Transform item = MyPool.SpawnObj("UI", "ExpeditionReward", listReward);
            item.localPosition = Vector3.zero;
            item.GetComponent<ExpeditionReward>().Init(this.data.listType[i], (i == 0));
        }

        // Manager buttons and models from an earlier Init go back to their pools: the buttons to
        // UI, the models to GamePool.
        for (int i = 0; i < listManager.childCount; i++)
        {
            if (listManager.GetChild(i).gameObject.activeSelf)
            {
                MyPool.DespawnObj("UI", listManager.GetChild(i));
            }
        }

        for (int i = 0; i < guardianView.childCount; i++)
        {
            if (guardianView.GetChild(i).gameObject.activeSelf)
            {
                MyPool.DespawnObj("GamePool", guardianView.GetChild(i));
            }
        }

        listBt = new List<BtManagerExpedition>();
        int num = 0;
        // Managers with a positive expeditionIndex are the ones on this expedition. At most three
        // are shown, each as a button under listManager and a model under guardianView.
        for (int i = 0; i < GameData.GetInstance().listManagerData.listManager.Count; i++)
        {
            if (GameData.GetInstance().listManagerData.listManager[i].expeditionIndex > 0)
            {
                Transform item = MyPool.SpawnObj("UI", "ManagerExpedition", listManager);
                item.localPosition = Vector3.zero;
                BtManagerExpedition bt = item.GetComponent<BtManagerExpedition>();
                listBt.Add(bt);
                bt.Init(GameData.GetInstance().listManagerData.listManager[i], false, false);

                Transform v = MyPool.SpawnObj("GamePool", "Manager1", guardianView);
                // The model is turned 90 degrees about x and scaled by 300 for display under
                // guardianView.
                v.localEulerAngles = Vector3.right * 90;
                v.localScale = Vector3.one * 300;
                ManagerExpedition v1 = v.GetComponent<ManagerExpedition>();
                v1.Init(GameData.GetInstance().listManagerData.listManager[i]);
                num++;
                if (num >= 3)
                {
                    break;
                }
            }
        }
        totalBonus = 0;
        // Recomputes totalBonus from the buttons just built; OnChangeBonus needs listBt to exist.
        OnChangeBonus();

        gameObject.SetActive(true);
    }

    IEnumerator UpdateTime()
    {
        while (true)
        {
            // Reads expeditionTime on each tick, so a time shortened by OnAdsDone takes effect on
            // the next loop.
            System.TimeSpan ts = expeditionTime - System.DateTime.Now;
            if (ts.TotalSeconds <= 0)
            {
                isDone = true;
                btAds.SetActive(!isDone);
                btReward.SetActive(isDone);
                textTime.text = "Done";
                yield break;
            }
            else
            {
                // Uses the Hours component, so 1 h 5 min 9 s shows as 1:05:09.
                string tmp = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                textTime.text = tmp;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Adds up each manager button's GetBonus as a percentage: 20 and 30 give 50%, which
    /// GetListReward turns into a 1.5 multiplier.
    /// </summary>
    public void OnChangeBonus()
    {
        totalBonus = 0;
        for (int i = 0; i < listBt.Count; i++)
        {
            totalBonus += listBt[i].GetBonus();
        }
        textTotalBonus.text = totalBonus.ToString() + "%";
    }

    public void OnClickAds()
    {
        switch (data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                ObdetecControl.LogEvent("Common Video Show", "610020");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                ObdetecControl.LogEvent("Crystal Video Show", "610023");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                ObdetecControl.LogEvent("Emerald Video Show", "610026");
                break;
        }

        // Reports whether an ad was ready before trying to show one; if none is ready, nothing
        // else happens.
        ObdetecSDK.OnRewardRequest("Expedition", AdManager.IsReady());

        if (AdManager.IsReady())
        {
            AdManager.ShowRewardVideo(OnAdsDone, null, "Expedition", "Expedition");
            switch (data.type)
            {
                case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                    ObdetecControl.LogEvent("Click Common AD Button", "610019");
                    break;
                case ExpeditionItem.EXPEDITION_TYPE.RARE:
                    ObdetecControl.LogEvent("Click Crystal AD Button", "610022");
                    break;
                case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                    ObdetecControl.LogEvent("Click Emerald AD Button", "610025");
                    break;
            }
        }
    }

    void OnAdsDone()
    {
        // Pulls the finish 30 minutes earlier and saves it in the sortable "s" format that
        // Convert.ToDateTime reads back. If this moves it past now, the countdown switches to Done
        // on its next tick.
        expeditionTime = expeditionTime.AddMinutes(-30);
        Constant.SetStringPref("expedition_start", expeditionTime.ToString("s"));
        switch (data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                ObdetecControl.LogEvent("Common Video playback is complete", "610021");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                ObdetecControl.LogEvent("Crystal Video playback is complete", "610024");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                ObdetecControl.LogEvent("Emerald Video playback is complete", "610027");
                break;
        }
    }

    public void OnGetReward()
    {
        switch (data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                ObdetecControl.LogEvent("Click Common Get Reward", "610012");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                ObdetecControl.LogEvent("Click Crystal Get Reward", "610015");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                ObdetecControl.LogEvent("Click Emerald Get Reward", "610018");
                break;
        }

        // Status 0 returns the game to offer selection. Clearing expedition_time makes
        // ExpeditionView.Init roll fresh offers with a new refresh timer.
        Constant.SetIntPref("expedition_status", 0);
        Constant.SetStringPref("expedition_time", string.Empty);
        isDone = false;

        // Frees every assigned manager and saves. totalBonus was already cached, so the rewards
        // below still include their bonus.
        for (int i = 0; i < GameData.GetInstance().listManagerData.listManager.Count; i++)
        {
            if (GameData.GetInstance().listManagerData.listManager[i].expeditionIndex > 0)
            {
                GameData.GetInstance().listManagerData.listManager[i].expeditionIndex = 0;
            }
        }
        GameData.GetInstance().SaveManager();

        List<ChestItem> list = data.GetListReward(totalBonus);
        GameManager.instance.popupChestOpen.InitExpeditionChest(list);

        for (int i = 0; i < listManager.childCount; i++)
        {
            if (listManager.GetChild(i).gameObject.activeSelf)
            {
                MyPool.DespawnObj("UI", listManager.GetChild(i));
            }
        }

        for (int i = 0; i < guardianView.childCount; i++)
        {
            if (guardianView.GetChild(i).gameObject.activeSelf)
            {
                MyPool.DespawnObj("GamePool", guardianView.GetChild(i));
            }
        }

        // Init runs after the status reset, so it takes the prepare branch and rolls new offers.
        ExpeditionView.instance.OnBackPopup();
        ExpeditionView.instance.Init();
    }
}
