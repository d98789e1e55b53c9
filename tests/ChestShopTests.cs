using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ChestShopTests
{
    /// <summary>
    /// Size of the guardian roster; tests compare it before and after a grant.
    /// </summary>
    static int Roster()
    {
        return GameData.GetInstance().listManagerData.listManager.Count;
    }

    [Fact]
    public void ChestInfoPricesInCashAndBuysOnlyWithEnoughCash()
    {
        using (TestScene scene = new TestScene())
        {
            // 150 cash is too little for the second chest and enough for the first, which costs
            // 100 (150 leaves 50).
            VangManager.GetInstance().TotalTien = 150;
            double income = GameManager.instance.GetCurrentIncome();
            PopupChestInfo info = TestScene.Get<PopupChestInfo>("PopupChestInfo");
            scene.Tap("PopupShop/tabs0/CHEST_PACK2", "OnClick");
            Assert.Equal("x6", TestScene.Text("textGuardianCount"));
            // The coin shown for a chest is current income times a fixed number of seconds: 900
            // for CHEST_PACK2, 300 for CHEST_PACK1.
            Assert.Equal(Constant.ToDoubleString(income * 900), TestScene.Text("PopupChestInfo/textVang"));
            // An unaffordable chest shows the first gray button sprite instead of the buy sprite.
            Assert.Same(GameManager.instance.buttonGray[0], info.buttonBuy.sprite);
            int roster = Roster();
            // Buying without enough cash shows a message and spends nothing, and the opening popup
            // stays shut.
            scene.Tap("PopupChestInfo", "OnBuy");
            Assert.True(scene.Logged("[message] Not enough money"));
            Assert.Equal(150, VangManager.GetInstance().TotalTien);
            Assert.False(GameManager.instance.popupChestOpen.gameObject.activeSelf);

            scene.Tap("PopupChestInfo", "OnBack");
            scene.Tap("PopupShop/tabs0/CHEST_PACK1", "OnClick");
            Assert.Equal(Constant.ToDoubleString(income * 300), TestScene.Text("PopupChestInfo/textVang"));
            Assert.Equal("button_buy", info.buttonBuy.sprite.name);
            scene.Tap("PopupChestInfo", "OnBuy");
            Assert.Equal(50, VangManager.GetInstance().TotalTien);
            Assert.False(info.gameObject.activeSelf);
            Assert.True(GameManager.instance.popupChestOpen.gameObject.activeSelf);
            // CHEST_PACK1 adds three guardians to the roster.
            Assert.Equal(roster + 3, Roster());
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void EpicChestShowsTheStorePriceAndOpensOnlyWhenPaid()
    {
        using (TestScene scene = new TestScene())
        {
            PopupChestInfo info = TestScene.Get<PopupChestInfo>("PopupChestInfo");
            scene.Tap("PopupShop/tabs0/CHEST_PACK3", "OnClick");
            Assert.Equal("$9.99", TestScene.Text("textIap"));
            Assert.True(info.btBuyIap.activeSelf);
            Assert.False(info.buttonBuy.gameObject.activeSelf);
            int roster = Roster();
            scene.Tap("PopupChestInfo", "OnBuy");
            Assert.True(scene.Logged("chest_pack3 $9.99: payment declined"));
            Assert.False(GameManager.instance.popupChestOpen.gameObject.activeSelf);
            // A declined payment leaves iap_count at 0.
            Assert.Equal(0, Constant.GetIntPref("iap_count", 0));

            StoreStandIn.PayForTest = true;
            scene.Tap("PopupChestInfo", "OnBuy");
            Assert.True(GameManager.instance.popupChestOpen.gameObject.activeSelf);
            Assert.False(info.gameObject.activeSelf);
            // The paid epic chest adds ten guardians, and iap_count counts one successful
            // purchase.
            Assert.Equal(roster + 10, Roster());
            Assert.Equal(1, Constant.GetIntPref("iap_count", 0));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ShopChestRevealsCardsThenCoinThenTheSummary()
    {
        using (TestScene scene = new TestScene())
        {
            PopupOpenChest chest = GameManager.instance.popupChestOpen;
            double coins = VangManager.GetInstance().TotalVang;
            // Opening a chest directly credits its 900 coins at once and draws seven cards, the
            // last of which is saved into the manager_data pref.
            chest.Init(ShopItem.ItemType.CHEST_PACK2, 900);
            List<ManagerData> cards = new List<ManagerData>(chest.listManager);
            Assert.Equal(7, cards.Count);
            Assert.Equal(coins + 900, VangManager.GetInstance().TotalVang);
            Assert.Contains(cards[6].name, Constant.GetStringPref("manager_data", ""));
            // The counter starts at 8, the seven cards plus the coin reveal, and reaches 0 once
            // the coin is shown.
            Assert.Equal("8", chest.textCardCount.text);
            foreach (ManagerData card in cards)
            {
                scene.Tap("PopupOpenChest", "OnClick");
                // Each tap plus 1.5 s of scene time reveals the next card in draw order.
                scene.Run(1.5f);
                Assert.Equal(card.name, chest.textName.text);
                // HP is formatted "N0", so thousands separators follow the current culture.
                Assert.Equal(card.GetHealth().ToString("N0"), chest.textHP.text);
                // Star width is 21 per manage level, for example 63 for level 3.
                Assert.Equal(21 * card.manage, chest.stars.sizeDelta.x);
            }
            Assert.Equal("Epic", chest.textRarelity.text);
            scene.Tap("PopupOpenChest", "OnClick");
            scene.Run(1.5f);
            // After the last card, the next tap reveals the coin and reuses the rarity label for
            // its amount.
            Assert.Equal("900", chest.textRarelity.text);
            Assert.Equal("0", chest.textCardCount.text);
            Assert.False(chest.rewardView.activeSelf);
            // A third stage, after one more tap and 1 s, shows the reward summary with the coin
            // total.
            scene.Tap("PopupOpenChest", "OnClick");
            scene.Run(1);
            Assert.True(chest.rewardView.activeSelf);
            Assert.Equal("+900", chest.textCoin.text);

            scene.Tap("PopupOpenChest", "OnClose");
            Assert.False(chest.gameObject.activeSelf);
            // Closing hides the popup; every drawn card is in the roster and every reward slot is
            // hidden again.
            Assert.All(cards, c => Assert.Contains(c, GameData.GetInstance().listManagerData.listManager));
            for (int i = 0; i < chest.listReward.transform.childCount; i++)
            {
                Assert.False(chest.listReward.transform.GetChild(i).gameObject.activeSelf);
            }
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DayRewardAndExpeditionChestsCreditTheirOwnContents()
    {
        using (TestScene scene = new TestScene())
        {
            PopupOpenChest chest = GameManager.instance.popupChestOpen;
            VangManager money = VangManager.GetInstance();
            int roster = Roster();
            var rare = new List<KeyValuePair<ManagerData.TYPE, int>> { new KeyValuePair<ManagerData.TYPE, int>(ManagerData.TYPE.RARE, 3) };
            // A day reward of 5 cash and no coin hides the coin item and adds one guardian for the
            // single list entry.
            chest.InitDayReward(0, 5, rare, 0, false);
            Assert.False(chest.itemCoin.activeSelf);
            Assert.Equal("+5", chest.textCash.text);
            Assert.Equal(5, money.TotalTien);
            Assert.Equal(roster + 1, Roster());
            Assert.Equal("2", chest.textCardCount.text);
            scene.Tap("PopupOpenChest", "OnClose");

            double coins = money.TotalVang;
            // With these flags 100 coins are credited and shown as 200, and the 5 goes to
            // TotalHuyChuong.
            chest.InitDayReward(100, 0, new List<KeyValuePair<ManagerData.TYPE, int>>(), 5, true, true);
            Assert.Equal(coins + 200, money.TotalVang);
            Assert.Equal("+200", chest.textCoin.text);
            Assert.Equal(5, money.TotalHuyChuong);
            Assert.Equal("3", chest.textCardCount.text);
            scene.Tap("PopupOpenChest", "OnClose");

            // An expedition chest of 7 cash and one epic card: cash goes from 5 to 12 and the
            // roster grows by one more.
            chest.InitExpeditionChest(new List<ChestItem>
            {
                new ChestItem(ChestItem.ITEM_TYPE.CASH, 0, 7),
                new ChestItem(ChestItem.ITEM_TYPE.CARD, 0, (int)ManagerData.TYPE.EPIC),
            });
            Assert.Equal(12, money.TotalTien);
            Assert.Equal(roster + 2, Roster());
            Assert.False(chest.itemCoin.activeSelf);
            scene.Tap("PopupOpenChest", "OnClick");
            scene.Run(1);
            // The first reveal is the cash item, shown as 7 in the rarity label; the card comes
            // after.
            Assert.Equal("7", chest.textRarelity.text);
            scene.Tap("PopupOpenChest", "OnClick");
            scene.Run(1.5f);
            Assert.Equal(chest.listManager[0].name, chest.textName.text);
            Assert.Equal("0", chest.textCardCount.text);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void PacksAreGrantedOnlyWhenPaidAndShowTheirModel()
    {
        using (TestScene scene = new TestScene())
        {
            PopupPurchaseComplete done = GameManager.instance.popupPurchaseComplete;
            scene.Tap("PopupShop/tabs0/DOG_PACK", "OnClick");
            // Unpaid, the dog pack is declined: no dog boost and no completion popup.
            Assert.True(scene.Logged("dog_pack $2.99: payment declined"));
            Assert.False(BoostManager.IsBoost(BoostManager.BoostType.DOG));
            Assert.False(done.gameObject.activeSelf);

            StoreStandIn.PayForTest = true;
            // Buying through the trial's dog view with payment grants a 30 s dog boost.
            scene.Tap("PopupTrial/dogView", "OnClick");
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.DOG));
            Assert.Equal(30, BoostManager._instance.timeLeft[0], 0);
            Assert.Contains(CustomLocalization.Get("get_dog"), done.textDes.text);
            // The completion popup shows the dog model, and closing it hides the model again.
            GameObject dog = Program.Find("PopupPurchaseComplete/modelView/DogModel");
            Assert.True(dog.activeSelf);
            scene.Tap("PopupPurchaseComplete", "OnClose");
            Assert.False(dog.activeSelf);
            Assert.False(done.gameObject.activeSelf);

            scene.Tap("PopupShop/tabs0/AUTO_PACK", "OnClick");
            // The auto pack raises gunPackLevel to 1, sets isAutoPack and shows the first gun
            // model.
            Assert.Equal(1, GameManager.instance.gunPackLevel);
            Assert.True(GameManager.instance.isAutoPack);
            Assert.True(Program.Find("PopupPurchaseComplete/modelView/GunModel1").activeSelf);
            scene.Tap("PopupShop/tabs0/START_PACK", "OnClick");
            scene.Tap("PopupShop/tabs0/GIRL_PACK2", "OnClick");
            List<ManagerData> roster = GameData.GetInstance().listManagerData.listManager;
            // The girl pack adds an epic Captain and Scarlett, and its description names Scarlett.
            Assert.Contains(roster, m => m.name == "Captain" && m.type == ManagerData.TYPE.EPIC);
            Assert.Contains(roster, m => m.name == "Scarlett");
            Assert.Contains(CustomLocalization.Get("get_scar"), done.textDes.text);
            // Four paid packs (dog, auto, start, girl) make iap_count 4.
            Assert.Equal(4, Constant.GetIntPref("iap_count", 0));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ShopOpensOnTheTabTheLoseShortcutsName()
    {
        using (TestScene scene = new TestScene())
        {
            PopupShop shop = GameManager.instance.popupShop;
            scene.Tap("PopupLose", "OnShopCoin");
            // Before the manager tutorial is done, the coin shortcut doesn't open the shop and
            // shopIndex stays 0.
            Assert.False(shop.gameObject.activeSelf);
            Assert.Equal(0, PopupShop.shopIndex);

            Constant.SetBoolPref("manager_tut", true);
            scene.Start();
            // Read again after Start so the checks use the popup of the restarted scene.
            shop = GameManager.instance.popupShop;
            scene.Tap("PopupLose", "OnShopCoin");
            // The coin shortcut opens tab 2 and the gem shortcut tab 1; tapping TabMINE then
            // TabCHEST leaves tab 0 showing.
            Assert.True(shop.tabs[2].activeSelf && !shop.tabs[0].activeSelf);
            scene.Tap("PopupLose", "OnShopGem");
            Assert.True(shop.tabs[1].activeSelf && !shop.tabs[2].activeSelf);
            scene.Tap("TabMINE", "OnClick");
            scene.Tap("TabCHEST", "OnClick");
            Assert.True(shop.tabs[0].activeSelf && !shop.tabs[1].activeSelf);
            Assert.Empty(scene.Errors());
        }
    }
}
