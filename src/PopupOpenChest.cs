/*
 * Runs a chest-opening popup in which a Spine chest animation reveals rewards one click at a time,
 * then slides down to show a summary of everything won. Three initializers fill the shared state:
 * Init rolls random manager cards for shop chest packs, InitDayReward takes given coins, cash,
 * medals and managers, and InitExpeditionChest takes a list of ChestItem. Each initializer credits
 * the rewards and saves the new managers before any reveal, so clicking only displays them.
 * OnClick starts one reveal coroutine per click, and that coroutine sets canClick to false; the
 * chest's animation-complete handler sets it back. OnClose returns the pooled summary cards and,
 * for day and expedition rewards, resumes the game view.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class PopupOpenChest : MonoBehaviour
{

    /// <summary>
    /// Per-rarity card counts that Init rolls. Every initializer resets them to zero.
    /// </summary>
    private int commonNumber;
    private int rareNumber;
    private int epicNumber;
    public SkeletonGraphic chestAnim;

    public SkeletonDataAsset[] dataAssets;


    public Text textName;
    public Text textRarelity;
    public Text textHP;
    public Text textControl;
    public Text textAbility;
    public Text textCardCount;
    public RectTransform stars;

    public Animator cardInfo;

    /// <summary>
    /// Index of the next reveal, into listManager in normal mode or into listItem in expedition
    /// mode.
    /// </summary>
    private int step;
    public System.Collections.Generic.List<ManagerData> listManager;
    public List<Transform> listManagerPrefabs;
    public Sprite[] rareLitySpr;
    public AvatarGen avatar;
    public Image imgRare;


    public GameObject contentGold;
    public GameObject contentCard;
    public Image imgVang;
    public Sprite sprVang;
    public Sprite sprTien;
    public Sprite sprHuyChuong;
    public Sprite sprSock;
    /// <summary>
    /// Pending currency amounts. Each Open* coroutine zeroes its own amount after showing it, which
    /// lets OnClick's else-if chain move on to the next currency.
    /// </summary>
    private double valueVang;
    private int valueGem;
    private int valueSock;
    private double valueHuyChuong;
    /// <summary>
    /// Reset to false by every initializer. It tells OpenAChest whether to play the long first
    /// opening.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// When true, gold gets two reveals. The first OpenGold only clears this flag, and the second
    /// one zeroes valueVang.
    /// </summary>
    private bool doubleVang = false;

    /// <summary>
    /// Switches OnClick to reveal items in listItem order. OnDisable clears it.
    /// </summary>
    private bool isExpedition = false;
    public void OnClose()
    {
        // Removes from the front until the list is empty, despawning each pooled summary card.
        while (listManagerPrefabs.Count > 0)
        {
            MyPool.DespawnObj("UI", listManagerPrefabs[0]);
            listManagerPrefabs.RemoveAt(0);
        }
        listManager.Clear();
        gameObject.SetActive(false);

        rewardView.SetActive(false);
        // This is true after InitDayReward and InitExpeditionChest and false after Init, so only
        // those two reward flows restore the current view and start the manager tutorial.
        if (isDayReward)
        {
            GameManager.instance.currentView.SetActive(true);
            GameManager.instance.StartManagerTut();
            if(DALVEREX_BaseGameDataMethodExtension.GetConfigForceAds().isForceFightMonster > 0)
            {
                AdManager.ShowAdUnit("monster");
            }
            // The rate popup appears only on days after 5 where Day%5==1, such as days 6, 11 and
            // 16, and only while the player has not rated.
            if (!PopupRate.IsRate() && GameManager.instance.Day > 5 && GameManager.instance.Day % 5 == 1)
            {
                GameManager.instance.popupRate.Active();
            }
        }

    }
    /// <summary>
    /// False while a reveal is playing. ResetClick sets it back when the chest animation completes.
    /// It also stays false after the last reveal, so the slide-down runs only once.
    /// </summary>
    private bool canClick = true;
    public void OnClick()
    {
        if (isExpedition)
        {
            if (canClick)
            {
                // Each click reveals listItem[step] according to its type, using the item's own
                // value rather than the stored totals.
                if (step < listItem.Count)
                {
                    ChestItem aItem = listItem[step];

                    if (aItem.itemType == ChestItem.ITEM_TYPE.COIN)
                    {
                        StartCoroutine(OpenGold(aItem.doubleValue));
                    }
                    else if (aItem.itemType == ChestItem.ITEM_TYPE.CASH)
                    {

                        StartCoroutine(OpenTien(aItem.intlValue));
                    }
                    else if (aItem.itemType == ChestItem.ITEM_TYPE.MEDAL)
                    {
                        StartCoroutine(OpenHuyChuong(aItem.intlValue));
                    }
                    else if (aItem.itemType == ChestItem.ITEM_TYPE.CARD)
                    {
                        // listManager holds only the CARD items, in the order AddChestItem
                        // appended them. That is their order in listItem, so step1 counts cards
                        // separately from step.
                        ManagerData aManager = listManager[step1];
                        StartCoroutine(OpenAChest(aManager));
                        step1++;
                    }
                    step++;
                    // Whatever came first opened the chest, so a later card uses the short reveal.
                    isOpen = true;
                }
                else
                {
                    // With no items left, the card panel is hidden and the chest tweens down to
                    // y=-384 over 0.5 s. The summary view is shown only when the tween completes.
                    canClick = false;
                    cardInfo.gameObject.SetActive(false);
                    LeanTween.moveLocalY(chestAnim.gameObject, -384f, 0.5f).setOnComplete(delegate ()
                    {
                        rewardView.SetActive(true);
                    }).setEase(LeanTweenType.easeInOutCubic);
                }
                // Reveals remaining, for example 3 after the first click on a 4-item list.
                int cardCount = listItem.Count - step;

                textCardCount.text = cardCount.ToString();

            }
            return;
        }

        if (canClick)
        {
            // In normal mode all manager cards are revealed first. After them come gold, cash,
            // medals and socks, in that priority, one per click.
            if (step < listManager.Count)
            {
                ManagerData aManager = listManager[step];

                StartCoroutine(OpenAChest(aManager));
                step++;
            }
            else
            {
                // Each Open* coroutine zeroes the value it shows, so every currency appears once.
                // Gold appears twice when doubleVang is set, because the first gold reveal only
                // clears the flag.
                if (valueVang != 0)
                {
                    StartCoroutine(OpenGold());
                }
                else if (valueGem != 0)
                {
                    StartCoroutine(OpenTien());
                }
                else if (valueHuyChuong != 0)
                {
                    StartCoroutine(OpenHuyChuong());
                }
                else if (valueSock != 0)
                {
                    StartCoroutine(OpenSocks());
                }
                else
                {
                    canClick = false;
                    cardInfo.gameObject.SetActive(false);
                    LeanTween.moveLocalY(chestAnim.gameObject, -384f, 0.5f).setOnComplete(delegate ()
                    {
                        rewardView.SetActive(true);
                    }).setEase(LeanTweenType.easeInOutCubic);
                }
            }
            // Counts the currency reveals still pending, with doubleVang adding the extra gold
            // one. For example, 2 cards left plus gold with doubleVang gives 2+1+1=4.
            int cardCount = 0;

            if (valueVang > 0)
            {
                cardCount += 1;
            }
            if (valueGem > 0)
            {
                cardCount += 1;
            }
            if (doubleVang)
            {
                cardCount += 1;
            }
            if (valueHuyChuong > 0)
            {
                cardCount += 1;
            }
            if (valueSock > 0)
            {
                cardCount += 1;
            }
            textCardCount.text = (listManager.Count - step + cardCount).ToString();
        }
    }



    /// <summary>
    /// A positive value, as passed in expedition mode, is displayed in place of valueGem. valueGem
    /// is zeroed either way.
    /// </summary>
    private IEnumerator OpenTien(int value = -1)
    {
        contentGold.SetActive(true);
        contentCard.SetActive(false);
        cardInfo.gameObject.SetActive(false);
        if (value <= 0)
        {
            textRarelity.text = valueGem.ToString();
        }
        else
        {
            textRarelity.text = value.ToString();
        }
        imgVang.sprite = sprTien;
        valueGem = 0;
        textName.text = CustomLocalization.Get("total_cash");
        textRarelity.color = Color.green;

        canClick = false;
        // When silver_open2 finishes, AnimationState_Complete re-enables clicking. The 0.2 s wait
        // then shows the reward panel with its fly-in.
        chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
        SoundManager.PlaySound("chest2");

        yield return new WaitForSeconds(.2f);
        cardInfo.gameObject.SetActive(true);
        cardInfo.Play("gold_fly", 0, 0);
    }
    /// <summary>
    /// Works like OpenTien for medals. A positive argument replaces the stored valueHuyChuong for
    /// display.
    /// </summary>
    private IEnumerator OpenHuyChuong(double value = -1)
    {
        contentGold.SetActive(true);
        contentCard.SetActive(false);
        cardInfo.gameObject.SetActive(false);
        if (value <= 0)
        {
            textRarelity.text = Constant.ToDoubleString(valueHuyChuong);
        }
        else
        {
            textRarelity.text = Constant.ToDoubleString(value);
        }
        imgVang.sprite = sprHuyChuong;
        valueHuyChuong = 0;
        textName.text = CustomLocalization.Get("total_medal");
        textRarelity.color = Color.red;

        canClick = false;
        chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
        SoundManager.PlaySound("chest2");

        yield return new WaitForSeconds(.2f);
        cardInfo.gameObject.SetActive(true);
        cardInfo.Play("gold_fly", 0, 0);
    }
    /// <summary>
    /// Shows the sock amount with a fixed English label and then zeroes valueSock.
    /// </summary>
    private IEnumerator OpenSocks()
    {
        contentGold.SetActive(true);
        contentCard.SetActive(false);
        cardInfo.gameObject.SetActive(false);
        textRarelity.text = valueSock.ToString();
        imgVang.sprite = sprSock;
        valueSock = 0;
        textName.text = "Total Socks";
        textRarelity.color = Color.red;

        canClick = false;
        chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
        SoundManager.PlaySound("chest2");

        yield return new WaitForSeconds(.2f);
        cardInfo.gameObject.SetActive(true);
        cardInfo.Play("gold_fly", 0, 0);
    }

    /// <summary>
    /// Shows the gold reveal. A positive argument from expedition mode is displayed in place of
    /// valueVang.
    /// </summary>
    private IEnumerator OpenGold(double value = -1)
    {
        contentGold.SetActive(true);
        contentCard.SetActive(false);
        cardInfo.gameObject.SetActive(false);
        if (value <= 0)
        {
            textRarelity.text = Constant.ToDoubleString(valueVang);
        }
        else
        {
            textRarelity.text = Constant.ToDoubleString(value);
        }


        imgVang.sprite = sprVang;
        // With doubleVang and a valueVang of 100, the first call shows 100 and clears the flag.
        // The second call shows 100 again and zeroes the value.
        if (doubleVang)
        {
            doubleVang = false;
        }
        else
        {
            valueVang = 0;
        }
        textName.text = CustomLocalization.Get("total_coin");
        textRarelity.color = Color.yellow;

        canClick = false;
        chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
        SoundManager.PlaySound("chest2");

        yield return new WaitForSeconds(.2f);
        cardInfo.gameObject.SetActive(true);
        cardInfo.Play("gold_fly", 0, 0);
    }
    /// <summary>
    /// Fills the card panel for one manager: rarity sprite, label and colour, avatar, name, health
    /// and control shown with thousands separators, star bar and ability lines.
    /// </summary>
    private IEnumerator OpenAChest(ManagerData aManager)
    {
        contentGold.SetActive(false);
        contentCard.SetActive(true);
        cardInfo.gameObject.SetActive(false);

        if (aManager.type == ManagerData.TYPE.COMMON)
        {
            imgRare.sprite = rareLitySpr[0];
            textRarelity.text = CustomLocalization.Get("COMMON");
            textRarelity.color = Color.white;
        }
        else if (aManager.type == ManagerData.TYPE.RARE)
        {
            imgRare.sprite = rareLitySpr[1];
            textRarelity.text = CustomLocalization.Get("RARE");
            textRarelity.color = new Color32(134, 255, 255, 255);
        }
        else if (aManager.type == ManagerData.TYPE.EPIC)
        {
            imgRare.sprite = rareLitySpr[2];
            textRarelity.text = CustomLocalization.Get("EPIC");
            textRarelity.color = new Color32(255, 132, 255, 255);
        }
        avatar.Init(aManager);
        textName.text = aManager.name;
        textHP.text = aManager.GetHealth().ToString("N0");

        textControl.text = aManager.GetControl().ToString("N0");
        // The star bar is 21 units wide per point of manage, so 3 gives a width of 63.
        stars.sizeDelta = new Vector2(21 * aManager.manage, stars.sizeDelta.y);

        // Cleared first because the ability lines are appended. A second ability is added on a new
        // line.
        textAbility.text = string.Empty;
        if (aManager.abilityType != ManagerData.TYPE_ABILITY.NONE)
        {
            textAbility.text += aManager.GetAbilityDes(aManager.abilityType, aManager.abilityRate);
        }

        if (aManager.abilityType1 != ManagerData.TYPE_ABILITY.NONE)
        {
            textAbility.text += "\n" + aManager.GetAbilityDes(aManager.abilityType1, aManager.abilityRate1);
        }


        canClick = false;

        // Only a card that is the first reveal after an Init plays the full opening and waits 1.3 s.
        // Later card reveals, and every currency reveal, use silver_open2 with a 0.2 s wait.
        if (!isOpen)
        {
            chestAnim.AnimationState.SetAnimation(0, "silver_open", false);
            isOpen = true;
            yield return new WaitForSeconds(1.3f);
            SoundManager.PlaySound("chest2");
        }
        else
        {
            chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
            SoundManager.PlaySound("chest2");
            yield return new WaitForSeconds(.2f);
        }
        cardInfo.gameObject.SetActive(true);
        cardInfo.Play("card_fly", 0, 0);
    }

    void Start()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        // Each initializer subscribes this handler, so it is unsubscribed here on disable.
        chestAnim.AnimationState.Complete -= AnimationState_Complete;
        isExpedition = false;
    }

    private void AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // Only the two opening animations unlock clicking. After either one, the chest loops
        // silver_idleopen.
        if (trackEntry.Animation.Name == "silver_open" || trackEntry.Animation.Name == "silver_open2")
        {
            // When FirstSplash.version is 2, unlocking waits 0.5 s after the animation ends;
            // otherwise it is immediate.
            if (FirstSplash.version == 2)
                Invoke("ResetClick", 0.5f);
            else
                ResetClick();
            chestAnim.AnimationState.SetAnimation(0, "silver_idleopen", true);
        }
    }

    private void ResetClick()
    {
        canClick = true;
    }
    /// <summary>
    /// Shop chest path: it credits the coins at once, rolls manager cards by chest type and saves
    /// them before the first click.
    /// </summary>
    public void Init(ShopItem.ItemType chestType, double pvangValue)
    {

        isDayReward = false;
        valueVang = pvangValue;

        VangManager.GetInstance().AddVang(valueVang);
        gameObject.SetActive(true);
        chestAnim.rectTransform.anchoredPosition = Vector3.up * -384;
        // The chest type's integer value minus 9 is used as the index into dataAssets, so each
        // pack type must land on a valid index.
        chestAnim.SetSkeletonDataAsset(dataAssets[(int)chestType - 9]);
        chestAnim.Initialize(true);
        chestAnim.AnimationState.Complete += AnimationState_Complete;
        cardInfo.gameObject.SetActive(false);
        chestAnim.AnimationState.SetAnimation(0, "silver_idle", true);
        step = 0;
        isOpen = false;
        canClick = true;


        commonNumber = 0;
        rareNumber = 0;
        epicNumber = 0;
        switch (chestType)
        {
            case ShopItem.ItemType.CHEST_PACK1:
                // Random.Range with integers returns 0..999. The guaranteed card is epic for
                // 951..999 (49 in 1000) and rare otherwise.
                int rd = Random.Range(0, 1000);
                if (rd > 950)
                {
                    epicNumber = 1;
                }
                else
                {
                    rareNumber = 1;
                }
                // Each extra roll is epic for 971..999 (2.9%), rare for 871..970 (10%) and common
                // otherwise. Pack 1 therefore totals 3 cards.
                for (int i = 0; i < 2; i++)
                {
                    rd = Random.Range(0, 1000);
                    if (rd > 970)
                    {
                        epicNumber += 1;
                    }
                    else if (rd > 870)
                    {
                        rareNumber += 1;
                    }
                    else
                    {
                        commonNumber += 1;
                    }
                }
                break;
            case ShopItem.ItemType.CHEST_PACK2:
                // Pack 2 gives one guaranteed epic plus six rolls, for 7 cards in all.
                epicNumber = 1;
                for (int i = 0; i < 6; i++)
                {
                    rd = Random.Range(0, 1000);
                    if (rd > 970)
                    {
                        epicNumber += 1;
                    }
                    else if (rd > 870)
                    {
                        rareNumber += 1;
                    }
                    else
                    {
                        commonNumber += 1;
                    }
                }
                break;
            case ShopItem.ItemType.CHEST_PACK3:
                // Pack 3 gives five guaranteed epics plus five rolls, for 10 cards in all.
                epicNumber = 5;
                for (int i = 0; i < 5; i++)
                {
                    rd = Random.Range(0, 1000);
                    if (rd > 970)
                    {
                        epicNumber += 1;
                    }
                    else if (rd > 870)
                    {
                        rareNumber += 1;
                    }
                    else
                    {
                        commonNumber += 1;
                    }
                }
                break;
        }

        // Fresh lists for this opening. Each manager created below is added both to the popup's
        // list and to the saved GameData list.
        listManagerPrefabs = new List<Transform>();
        listManager = new List<ManagerData>();

        // Cards are created common first, then rare, then epic, so the reveals follow that rarity
        // order.
        for (int i = 0; i < commonNumber; i++)
        {
            ManagerData aManager = new ManagerData(ManagerData.TYPE.COMMON);
            listManager.Add(aManager);
            GameData.GetInstance().listManagerData.listManager.Add(aManager);
        }
        for (int i = 0; i < rareNumber; i++)
        {
            ManagerData aManager = new ManagerData(ManagerData.TYPE.RARE);
            listManager.Add(aManager);
            GameData.GetInstance().listManagerData.listManager.Add(aManager);
        }
        for (int i = 0; i < epicNumber; i++)
        {
            ManagerData aManager = new ManagerData(ManagerData.TYPE.EPIC);
            listManager.Add(aManager);
            GameData.GetInstance().listManagerData.listManager.Add(aManager);
        }
        GameData.GetInstance().SaveManager();

        // The +1 accounts for the coin reveal that follows the cards.
        textCardCount.text = (listManager.Count + 1).ToString();

        SoundManager.PlaySound("popup");

        Parameter[] x = {
                new Parameter("screen", "shop"),
                new Parameter("ui", "open_chest"),
                new Parameter("first_seasion", Splash.session < 2 ? 1 : 0)
            };
        Constant.LogFirebaseEvent("seasion_action", x);

        for (int i = 0; i < listManager.Count; i++)
        {
            // Summary cards are spawned under listReward at 0.7 scale and tracked so that OnClose
            // can despawn them.
            Transform cardPrefab = MyPool.SpawnObj("UI", "ManagerPrefab", listReward.transform);
            cardPrefab.localPosition = Vector3.zero;
            cardPrefab.transform.localScale = Vector3.one * 0.7f;
            cardPrefab.GetComponent<ButtonManager>().Init(listManager[i], false);
            listManagerPrefabs.Add(cardPrefab);
        }

        textCoin.text = "+" + Constant.ToDoubleString(pvangValue);

        // Shop chests list only coins in the summary.
        itemCoin.SetActive(true);
        itemCash.SetActive(false);
        itemHuyChuong.SetActive(false);
        itemSock.SetActive(false);
    }




    /// <summary>
    /// Day reward path: it credits the coins, cash and medals straight away. isBoss picks skeleton
    /// 4 instead of 3, and doublev doubles the credited gold.
    /// </summary>
    public void InitDayReward(double vang, int gem, List<KeyValuePair<ManagerData.TYPE, int>> managers, double huychuong, bool isBoss, bool doublev = false)
    {

        isDayReward = true;
        valueVang = vang;
        valueGem = gem;
        valueHuyChuong = huychuong;
        doubleVang = doublev;
        if (doubleVang)
        {
            // The credit is doubled but valueVang stays single. A vang of 100 credits 200, is
            // revealed twice as 100, and appears in the summary as +200.
            VangManager.GetInstance().AddVang(valueVang * 2);
        }
        else
        {
            VangManager.GetInstance().AddVang(valueVang);
        }
        VangManager.GetInstance().TotalTien += gem;
        VangManager.GetInstance().TotalHuyChuong += valueHuyChuong;
        gameObject.SetActive(true);
        chestAnim.rectTransform.anchoredPosition = Vector3.up * -384;
        if (!isBoss)
        {
            chestAnim.SetSkeletonDataAsset(dataAssets[3]);
        }
        else
        {
            chestAnim.SetSkeletonDataAsset(dataAssets[4]);
        }
        chestAnim.Initialize(true);
        chestAnim.AnimationState.Complete += AnimationState_Complete;
        cardInfo.gameObject.SetActive(false);
        chestAnim.AnimationState.SetAnimation(0, "silver_idle", true);
        step = 0;
        isOpen = false;
        canClick = true;


        commonNumber = 0;
        rareNumber = 0;
        epicNumber = 0;

        listManagerPrefabs = new List<Transform>();
        listManager = new List<ManagerData>();
        listManager.Clear();

        for (int i = 0; i < managers.Count; i++)
        {
            // Each entry gives a manager type and an integer passed to the ManagerData
            // constructor.
            ManagerData aManager = new ManagerData(managers[i].Key, managers[i].Value);
            listManager.Add(aManager);
            GameData.GetInstance().listManagerData.listManager.Add(aManager);
        }


        GameData.GetInstance().SaveManager();
        // The same pending-reveal count that OnClick recomputes after every click.
        int cardCount = 0;

        if (valueVang > 0)
        {
            cardCount += 1;
        }
        if (valueGem > 0)
        {
            cardCount += 1;
        }
        if (doubleVang)
        {
            cardCount += 1;
        }
        if (valueHuyChuong > 0)
        {
            cardCount += 1;
        }

        if (valueSock > 0)
        {
            cardCount += 1;
        }

        textCardCount.text = (listManager.Count + cardCount).ToString();

        Parameter[] x = {
                new Parameter("screen", "mine"),
                new Parameter("ui", "open_chest"),
                new Parameter("first_seasion", Splash.session < 2 ? 1 : 0)
            };
        Constant.LogFirebaseEvent("seasion_action", x);

        for (int i = 0; i < listManager.Count; i++)
        {
            Transform cardPrefab = MyPool.SpawnObj("UI", "ManagerPrefab", listReward.transform);
            cardPrefab.localPosition = Vector3.zero;
            cardPrefab.transform.localScale = Vector3.one * 0.7f;
            cardPrefab.GetComponent<ButtonManager>().Init(listManager[i], false);
            listManagerPrefabs.Add(cardPrefab);
        }


        // The coin row is shown only for positive gold. Its text shows the doubled total when
        // doubleVang is set.
        itemCoin.SetActive(valueVang > 0);
        if (doubleVang)
        {
            textCoin.text = "+" + Constant.ToDoubleString(valueVang * 2);
        }
        else
        {
            textCoin.text = "+" + Constant.ToDoubleString(valueVang);
        }

        if (valueGem > 0)
        {
            itemCash.SetActive(true);
            textCash.text = "+" + valueGem.ToString();
        }
        else
        {
            itemCash.SetActive(false);
        }

        if (valueHuyChuong > 0)
        {
            itemHuyChuong.SetActive(true);
            textHuyChuong.text = "+" + Constant.ToDoubleString(valueHuyChuong);
        }
        else
        {
            itemHuyChuong.SetActive(false);
        }
        if (valueSock > 0)
        {
            itemSock.SetActive(true);
            textSock.text = "+" + valueSock.ToString();
        }
        else
        {
            itemSock.SetActive(false);
        }
    }


    public GameObject rewardView;
    public GameObject listReward, itemCoin, itemCash, itemHuyChuong, itemSock;
    public Text textCoin, textCash, textHuyChuong, textSock;

    #region  expedition

    /// <summary>
    /// Set by InitDayReward and InitExpeditionChest and cleared by Init. OnClose checks it.
    /// </summary>
    private bool isDayReward = false;
    /// <summary>
    /// Expedition items in reveal order. The caller's list is stored as given.
    /// </summary>
    List<ChestItem> listItem;
    private int step1 = 0;
    /// <summary>
    /// Credits one expedition item immediately and adds it to the running totals. For CARD items,
    /// intlValue is cast to a manager type, and a new manager of that type is added to the popup
    /// list and the saved list.
    /// </summary>
    private void AddChestItem(ChestItem aItem)
    {
        switch (aItem.itemType)
        {
            case ChestItem.ITEM_TYPE.COIN:
                VangManager.GetInstance().AddVang(aItem.doubleValue);
                valueVang += aItem.doubleValue;
                break;
            case ChestItem.ITEM_TYPE.CASH:
                VangManager.GetInstance().TotalTien += aItem.intlValue;
                valueGem += aItem.intlValue;
                break;
            case ChestItem.ITEM_TYPE.MEDAL:
                VangManager.GetInstance().TotalHuyChuong += aItem.intlValue;
                valueHuyChuong += aItem.intlValue;
                break;
            case ChestItem.ITEM_TYPE.CARD:
                ManagerData.TYPE type = (ManagerData.TYPE)aItem.intlValue;
                ManagerData aManager = new ManagerData(type);
                listManager.Add(aManager);
                GameData.GetInstance().listManagerData.listManager.Add(aManager);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Expedition path: it always uses skeleton 4, zeroes the totals so AddChestItem can sum them,
    /// and then credits and saves everything before the first click.
    /// </summary>
    public void InitExpeditionChest(List<ChestItem> plistItem)
    {

        isDayReward = true;
        valueVang = 0;
        valueGem = 0;
        valueHuyChuong = 0;
        doubleVang = false;
        listItem = plistItem;
        isExpedition = true;

        gameObject.SetActive(true);
        chestAnim.rectTransform.anchoredPosition = Vector3.up * -384;

        chestAnim.SetSkeletonDataAsset(dataAssets[4]);

        chestAnim.Initialize(true);
        chestAnim.AnimationState.Complete += AnimationState_Complete;
        cardInfo.gameObject.SetActive(false);
        chestAnim.AnimationState.SetAnimation(0, "silver_idle", true);
        step = 0;
        step1 = 0;
        isOpen = false;
        canClick = true;
        commonNumber = 0;
        rareNumber = 0;
        epicNumber = 0;
        listManagerPrefabs = new List<Transform>();
        listManager = new List<ManagerData>();
        listManager.Clear();
        for (int i = 0; i < listItem.Count; i++)
        {
            AddChestItem(listItem[i]);
        }


        GameData.GetInstance().SaveManager();

        // Every item is one reveal, so the counter starts at the item count.
        textCardCount.text = listItem.Count.ToString();


        for (int i = 0; i < listManager.Count; i++)
        {
            Transform cardPrefab = MyPool.SpawnObj("UI", "ManagerPrefab", listReward.transform);
            cardPrefab.localPosition = Vector3.zero;
            cardPrefab.transform.localScale = Vector3.one * 0.7f;
            cardPrefab.GetComponent<ButtonManager>().Init(listManager[i], false);
            listManagerPrefabs.Add(cardPrefab);
        }



        // Summary rows appear only for currencies with a positive total.
        if (valueVang > 0)
        {
            textCoin.text = "+" + Constant.ToDoubleString(valueVang);
            itemCoin.SetActive(true);
        }
        else
        {
            itemCoin.SetActive(false);
        }

        if (valueGem > 0)
        {
            itemCash.SetActive(true);
            textCash.text = "+" + valueGem.ToString();
        }
        else
        {
            itemCash.SetActive(false);
        }

        if (valueHuyChuong > 0)
        {
            itemHuyChuong.SetActive(true);
            textHuyChuong.text = "+" + Constant.ToDoubleString(valueHuyChuong);
        }
        else
        {
            itemHuyChuong.SetActive(false);
        }
    }
    #endregion
}
