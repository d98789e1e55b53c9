/*
 * Shows the game-over popup for a lost day: it marks progress through the current five-day block,
 * logs the loss to Firebase and ends boost damage. Init must run first. Onback and OnShop both
 * call ManualActiveEvent(10) and hide the popup, and the coin and cash shortcuts open the shop
 * only after the recruitment tutorial is done.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using static DataValue;

public class PopupLose : MonoBehaviour {
    protected int currentDay;
    public Text[] textDays;
    public GameObject[] checks;
    public GameObject currentCheck;

    public BottomButton btShop;

    public virtual void Init(int pDay) {
        GameManager.instance.CanActiveEvent = false;
        this.gameObject.SetActive(true);
        currentDay = pDay;

        // Days are shown in blocks of five. For pDay 7, numBlock is 2 and the labels read days 6
        // to 10; for pDay 5, numBlock is 1 and they read 1 to 5.
        int numBlock = Mathf.CeilToInt(pDay / 5f);

        for (int i = 0; i < 5; i++) {
            textDays[i].text = CustomLocalization.Get("day").Replace("[VALUE]", (numBlock * 5 + i - 4).ToString());
            // t is pDay's 1-based slot in its block, and a multiple of 5 maps to slot 5. For pDay
            // 7, t is 2, so slot 0 gets a check and slot 1 gets the current marker.
            int t = pDay % 5;
            if (t == 0) { t = 5; }

            if (i + 1 < t) {
                checks[i].SetActive(true);
                checks[i].transform.localPosition = textDays[i].transform.parent.localPosition;
            } else if (i + 1 == t) {
                checks[i].SetActive(false);
                currentCheck.transform.localPosition = textDays[i].transform.parent.localPosition;
            } else {
                checks[i].SetActive(false);
            }
        }

        SoundManager.PlaySound("gameover");

        Parameter[] param = new Parameter[]{
                    new Parameter("day_number", pDay),
                    new Parameter("status", 0),
                };
        Constant.LogFirebaseEvent("day", param);

        Parameter[] param1 = new Parameter[]{
                    new Parameter("screen", "mine"),
                    new Parameter("ui", "gameover"),
                    new Parameter("first_seasion", Splash.session < 2 ? 1 : 0),
                };
        Constant.LogFirebaseEvent("seasion_action", param1);

        GameManager.instance.dayStatus = -1;
        BoostManager._instance.EndBoostDamage();
    }

    public void Onback() {
        GameManager.instance.ManualActiveEvent(10);
        this.gameObject.SetActive(false);
    }

    public void OnShop() {
        GameManager.instance.ManualActiveEvent(10);
        this.gameObject.SetActive(false);
        btShop.OnClick();
    }

    public void OnShopCoin() {
        // Both shortcuts do nothing until the recruitment tutorial is done. shopIndex is set
        // before the click.
        if (!GameManager.instance.tutorialView.isTutRecuitment) {
            return;
        }

        PopupShop.shopIndex = 2;
        btShop.OnClick();
        ObdetecControl.LogEvent("Click the reward COIN button", "202000");
    }

    public void OnShopGem() {
        if (!GameManager.instance.tutorialView.isTutRecuitment) {
            return;
        }

        PopupShop.shopIndex = 1;
        btShop.OnClick();
        ObdetecControl.LogEvent("Click the CASH button", "201000");
    }
}
