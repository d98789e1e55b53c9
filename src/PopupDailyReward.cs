using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.UI;
using static DataValue;

/// <summary>
/// Daily reward calendar. A reward is collectable once per calendar day of the current time, and
/// only while TimeController reports internet.
/// </summary>
public class PopupDailyReward : MonoBehaviour {
    public DayItem[] listDayItem;
    public GameObject rewardView, noti, btCollect, btClose;
    public Text textCountDown;
    int realDay, saveDay;
    int currentDayIndex = 1;
    bool canCollect;
    string timeFormat = "Next reward in {0}:{1:D2}:{2:D2}";
    float tmpTime = 1;
    /// <summary>
    /// Reward per calendar day, indexed by currentDayIndex - 1. For cash days each entry is paid
    /// out in effects of 5, so 35 spawns 7 effects.
    /// </summary>
    int[] reWardValue = { 10, 20, 1, 35, 50, 10, 1, 10, 20, 35, 1, 10, 20, 1 };

    public void Init() {
        // Cycles 1..14. realDay keeps counting past 14 and is the value reported to analytics.
        currentDayIndex = Constant.GetIntPref("rewardDay", 1);
        realDay = Constant.GetIntPref("realDay", 0);
        for (int i = 0; i < listDayItem.Length; i++) {
            listDayItem[i].Init(listDayItem[i].dayIndex, currentDayIndex);
        }

        Check();

        AutoActive();
    }

    public void AutoActive() {
        if (canCollect && !GameManager.instance.popupOffline.gameObject.activeSelf && GameManager.instance.tutorialView.isTutMonster) {
            Active();
        }
    }

    void Check() {
        if (TimeController.GetInstance().hasInternet) {
            string saveTime = Constant.GetStringPref("rewardData", string.Empty);
            // With no saved claim, saveDay is -1, which never matches a day of the month, so the
            // first claim is always allowed.
            if (saveTime.Equals(string.Empty)) {
                saveDay = -1;
            } else {
                DateTime dt = Convert.ToDateTime(saveTime);
                // Only a claim on today's date keeps its day; one on any other date, the same day
                // of another month included, counts as no claim.
                saveDay = dt.Date == TimeController.GetInstance().GetCurrentTime().Date ? dt.Day : -1;
            }

            // Any other day unlocks, including earlier ones, so a clock set back a day also allows
            // a claim.
            if (saveDay != TimeController.GetInstance().GetCurrentTime().Day) {
                canCollect = true;
            } else {
                canCollect = false;
            }
        } else {
            canCollect = false;
        }
    }

    void Update() {
        // The countdown is refreshed once per second by tmpTime rather than every frame. When the
        // day rolls over, Check re-evaluates it, so losing internet can still block the claim.
        if (rewardView.activeInHierarchy && !canCollect) {
            tmpTime -= Time.deltaTime;
            if (tmpTime <= 0) {
                tmpTime = 1;
                TimeSpan count = TimeController.GetInstance().GetNextDayTime();
                textCountDown.text = string.Format(timeFormat, count.Hours, count.Minutes, count.Seconds);

                if (saveDay != TimeController.GetInstance().GetCurrentTime().Day) {
                    canCollect = true;
                    Check();
                }
            }
        }

        // Pressing Space in the editor decrements saveDay, which makes the reward collectable again.
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Space)) {
            saveDay -= 1;
            if (saveDay != TimeController.GetInstance().GetCurrentTime().Day) {
                canCollect = true;
            } else {
                canCollect = false;
            }
        }
#endif
    }

    void OnInternetCollect() {
        Check();
    }

    private void OnEnable() {
        TimeController.OnInternetCollected += OnInternetCollect;
    }

    private void OnDisable() {
        TimeController.OnInternetCollected -= OnInternetCollect;
    }

    private void OnDestroy() {
        TimeController.OnInternetCollected -= OnInternetCollect;
    }

    public void Active() {
        if (TimeController.GetInstance().hasInternet) {
            if (GameManager.instance.tutorialView.isTutMonster) {
                btCollect.SetActive(canCollect);
                btClose.SetActive(!canCollect);
                rewardView.SetActive(true);
                GameManager.instance.SetPopup(rewardView);

                // This ad and event run every time the view opens, even when nothing can be
                // collected.
                AdManager.ShowAdUnit("daily reward");
                ObdetecControl.LogEvent("Click the gift button", "204000");
            } else {
                GameManager.instance.ShowMessage(CustomLocalization.Get("unlock_later"));
            }
        } else {
            GameManager.instance.ShowMessage(CustomLocalization.Get("no_internet"));
        }
    }

    void Collect() {
        switch (currentDayIndex) {
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
                // Integer division: a value that isn't a multiple of 5 spawns fewer effects than
                // the amount shown in the message.
                int num = reWardValue[currentDayIndex - 1] / 5;
                for (int i = 0; i < num; ++i) {
                    Transform item = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                    item.transform.position = rewardView.transform.position;
                    item.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 5);
                }
                GameManager.instance.ShowMessage(CustomLocalization.Get("add_cash").Replace("[VALUE]", reWardValue[currentDayIndex - 1].ToString()));
                SoundManager.PlaySound("upgrade");
                break;
            case 3:
                ManagerData data4 = new ManagerData(ManagerData.TYPE.RARE, null);
                GameData.GetInstance().AddaManager(data4);

                GameManager.instance.popupManagerDetail.Init(data4, -1, true, true);

                SoundManager.PlaySound("victory");
                break;
            case 7:
                ManagerData data7 = new ManagerData(ManagerData.TYPE.EPIC, CardSetting.GenerateData(ManagerData.TYPE.EPIC, 4));
                GameData.GetInstance().AddaManager(data7);

                GameManager.instance.popupManagerDetail.Init(data7, -1, true, true);

                SoundManager.PlaySound("victory");
                break;
            case 11:
                double vangReward4 = 0;
                for (int i = 0; i < GameManager.instance.listMine.Length; i++) {
                    vangReward4 += GameManager.instance.listMine[i].GetVangPerSecondOffline();
                }

                // The chest value is 1000 seconds of combined offline income from all mines.
                GameManager.instance.popupChestOpen.Init(ShopItem.ItemType.CHEST_PACK1, vangReward4 * 1000);

                SoundManager.PlaySound("victory");
                break;
            case 14:
                double vangReward7 = 0;
                for (int i = 0; i < GameManager.instance.listMine.Length; i++) {
                    vangReward7 += GameManager.instance.listMine[i].GetVangPerSecondOffline();
                }

                GameManager.instance.popupChestOpen.Init(ShopItem.ItemType.CHEST_PACK2, vangReward7 * 1000);

                SoundManager.PlaySound("victory");
                break;
        }

        // Counted once per claim, whatever the reward type.
        TimeController.GetInstance().AddRewardCount();
    }

    public void OnCollect() {
        Collect();

        canCollect = false;

        // The index advances only after Collect, so Collect pays out the day just finished. Day 14
        // wraps back to 1.
        currentDayIndex += 1;
        realDay += 1;
        if (currentDayIndex > 14) {
            currentDayIndex = 1;
        }

        for (int i = 0; i < listDayItem.Length; i++) {
            listDayItem[i].Init(listDayItem[i].dayIndex, currentDayIndex);
        }

        Constant.SetIntPref("rewardDay", currentDayIndex);
        Constant.SetIntPref("realDay", realDay);

        DateTime dt = TimeController.GetInstance().GetCurrentTime();
        saveDay = dt.Day;
        // Stored in the sortable ISO form, which Convert.ToDateTime reads in every culture.
        Constant.SetStringPref("rewardData", dt.ToString("s"));

        rewardView.SetActive(false);
        GameManager.instance.RemovePopup(rewardView);

        Parameter[] param = new Parameter[]{
                    new Parameter("status", "claim"),
                    new Parameter("Day", realDay)
                };
        Constant.LogFirebaseEvent("daily_reward", param);
        Constant.LogUserProperty("last_day", TimeController.GetInstance().curTime);

        // realDay was incremented just before, so the claim of day N logs "DayN-1". The 4 check is
        // separate from the else-if chain, but it can't overlap it.
        if (realDay == 4) { Constant.LogFirebaseEvent("Day3"); }
        if (realDay == 8) { Constant.LogFirebaseEvent("Day7"); }
        else if (realDay == 15) { Constant.LogFirebaseEvent("Day14"); }
        else if (realDay == 31) { Constant.LogFirebaseEvent("Day30"); }
    }

    public void OnClose() {
        rewardView.SetActive(false);

        AdManager.ShowAdUnit("daily reward");

        GameManager.instance.RemovePopup(rewardView);

        Parameter[] param = new Parameter[]{
                    new Parameter("status", "show"),
                    new Parameter("Day", (realDay + 1))
                };
        Constant.LogFirebaseEvent("daily_reward", param);
    }
}
