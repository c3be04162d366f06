using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyreLor;
using CyreLor.Purchasing;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MergeShopTests
    {
        private const string UI = "UIMain/";
        private const string Shop = UI + "WindowShop(Clone)/";
        private const string Gems = UI + "WindowGemShop(Clone)/";
        private const string Unit1 = Shop + "Units/Rows/ItemShopUnit(Clone)";
        private const string Small = "purchases.gems.small", Big = "zalrarel.mergeship.purchases.gems.big";
        private const string Vip = "zalrarel.mergeship.purchases.vip", NoAds = "zalrarel.mergeship.purchases.adsremove";

        private static DataPurchase Purchase(string id) => ReferenceType.Purchases.GetData<DataPurchase>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataSlot Slot(int i) => (DataSlot)ReferenceType.Slots.GetDatas<DataSlots>().Items[i];
        private static Page Page => StaticType.UI.Instance<IUI>().CurrentPage;
        private static string Text(string path) => Host.Find(path).GetComponent<TMP_Text>().text;
        private static bool Shown(string path) => Host.Find(path).activeInHierarchy;
        private static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
        private static void Buy(ReferenceType type, string id) => StaticType.UI.Reaction(Message.ItemShopBuy, type, id);

        /// <summary>
        /// The board after loading; the store listener keeps its store in statics, which a new run
        /// of the program starts without.
        /// </summary>
        private static void Start(bool restart = false)
        {
            foreach (string store in new[] { "storeController", "storeExtensionProvider" })
            {
                typeof(InAppListener).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            if (restart) Play.Restart("mergegames"); else Play.Start("mergegames");
            Play.Do("wait 1");
        }

        private static void Click(string path, float wait = 0.5f)
        {
            Play.Do("click " + path);
            Play.Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static void Open(string button) => Click(UI + "PanelShops(Clone)/" + button);

        [Fact]
        public void ShopBuyDispatcher()
        {
            Start();
            Buy(ReferenceType.Units, "units.ship001");
            Assert.Equal("units.ship001", Slot(0).UnitId);
            Assert.Equal(0, Resource("resources.gold").Value);
            Assert.Equal(Page.Base, Page);
            // A regular buy of a unit that has a level-up unit offers the free upgrade; a fast buy doesn't.
            Prefabs.Set(ReferenceType.Units.GetRef<ReferenceUnit>("units.ship001"), "levelOnUpgrade", 2L);
            Resource("resources.gold").Increment(1000);
            StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.Units, "units.ship001", true);
            Assert.Equal(Page.Base, Page);
            Buy(ReferenceType.Units, "units.ship001");
            Assert.Equal(Page.UnitFreeUpgrade, Page);
            Assert.Equal("units.ship001", Slot(2).UnitId);
        }

        [Fact]
        public void RealMoneyBuyRoute()
        {
            Start();
            Buy(ReferenceType.Purchases, Small);
            Assert.Equal(0, Purchase(Small).Count);
            Assert.Equal(10, Resource("resources.gems").Value);
            FakeStore.PayNextPurchase = true;
            Buy(ReferenceType.Purchases, Small);
            Assert.Equal(1, Purchase(Small).Count);
            Assert.Equal(60, Resource("resources.gems").Value);
        }

        [Fact]
        public void StoreStartAndProductSync()
        {
            Start();
            foreach (string id in new[] { Small, Big, Vip, NoAds })
            {
                Assert.Equal("0.99 USD", Purchase(id).FullPrice);
                Assert.Equal("USD", Purchase(id).ISO);
                Assert.Equal(0.99m, Purchase(id).LocalizedPrice);
            }
        }

        [Fact]
        public void Subscriptions()
        {
            Start();
            foreach (string id in new[] { Vip, Big })
            {
                FakeStore.PayNextPurchase = true;
                StaticType.InAppListener.Instance<IInAppListener>().BuyPurchase(id);
            }
            Assert.Equal(1, Purchase(Vip).Count);
            Play.Do("wait 11");
            // The store has no receipt of the VIP subscription: it is taken back; a consumable stays.
            Start(true);
            Assert.Equal(0, Purchase(Vip).Count);
            Assert.Equal(1, Purchase(Big).Count);
        }

        [Fact]
        public void PurchaseCompletion()
        {
            Start();
            var listener = StaticType.InAppListener.Instance<IInAppListener>();
            listener.BuyPurchase(Big);
            Assert.Equal(0, Purchase(Big).Count);
            FakeStore.PayNextPurchase = true;
            listener.BuyPurchase(Big);
            Assert.Equal(1, Purchase(Big).Count);
            Assert.StartsWith("fake-", Purchase(Big).Transactions.Single());
            Assert.Equal(310, Resource("resources.gems").Value);
        }

        [Fact]
        public void RestorePurchases()
        {
            Start();
            var log = Log.Catch();
            StaticType.UI.Reaction(Message.RestoreTransactions);
            Assert.Contains("Log: RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.Lines);
        }

        [Fact]
        public void UnitShopWindow()
        {
            Start();
            Open("Shop");
            Assert.Equal(10, Host.Find(Shop + "Units/Rows").transform.childCount);
            Assert.True(Shown(Shop + "Units") && !Shown(Shop + "Others") && Shown(Shop + "TabUnits/On"));
            Assert.False(Get<ScrollRect>(Shop + "Units").vertical);
            Click(Shop + "TabOthers");
            Assert.True(Shown(Shop + "Others") && !Shown(Shop + "Units") && Shown(Shop + "TabUnits/Off"));
            for (int i = 0; i < 4; i++) Slot(i).SetUnit("units.ship001", UnitAction.Bought);
            Click(Shop + "Close");
            ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main").IsCompleted = true;
            StaticType.UI.Reaction(Message.RequestPage, Page.Shop, 1);
            Play.Do("wait 0.1");
            Assert.True(Get<ScrollRect>(Shop + "Units").vertical && Shown(Shop + "Others"));
            Click(Shop + "TabUnits");
            Click(Unit1 + "/Buy");
            Assert.Equal("4/4", Text(UI + "PanelSimpleShow/Panel/Caption"));
            Assert.True(Shown(UI + "PanelSimpleShow/Panel"));
        }

        [Fact]
        public void ShopCloseAd()
        {
            Start();
            void Visit() { Open("Shop"); Click(Shop + "Close"); }
            Visit();
            Assert.Equal(0, Resource("resources.shopCloseCount").Value);
            Play.Do("wait 30");
            // Every third close after the first 30 s shows an ad, then the ads-free offer once a day.
            for (int i = 0; i < 3; i++) Visit();
            Assert.Equal(3, Resource("resources.shopCloseCount").Value);
            Assert.Equal(1, Resource("resources.ads").Value);
            Assert.Equal(Page.GetADSFree, Page);
            Assert.Equal(System.DateTime.Now.DayOfYear, ReferenceType.Longs.GetData<DataLong>("longs.removeadsDate").Value);
            for (int i = 0; i < 3; i++) Visit();
            Assert.Equal(2, Resource("resources.ads").Value);
            Assert.Equal(Page.Main, Page);
            FakeStore.PayNextPurchase = true;
            Purchase(NoAds).Buy();
            for (int i = 0; i < 3; i++) Visit();
            Assert.Equal(9, Resource("resources.shopCloseCount").Value);
            Assert.Equal(2, Resource("resources.ads").Value);
        }

        [Fact]
        public void UnitRow()
        {
            Start();
            Open("Shop");
            Assert.Equal("??????", Text(Unit1 + "/Name"));
            Assert.Equal("unit_1_slot", Get<Image>(Unit1 + "/Icon").sprite.name);
            Assert.Equal("100", Text(Unit1 + "/Buy/ItemPriceViewUnit[units.ship001.price]/Right/Amount"));
            Assert.Equal("gold", Get<Image>(Unit1 + "/Buy").sprite.name);
            Click(Unit1 + "/Buy");
            Assert.Equal("units.ship001", Slot(0).UnitId);
            Assert.Equal("units.ship001.name", Text(Unit1 + "/Name"));
            Assert.Equal("unavailable", Get<Image>(Unit1 + "/Buy").sprite.name);
            Assert.False(Get<Button>(Unit1 + "/Buy").interactable);
            // The second ship: its requirement until one is owned, then its gem price (gold comes with ship 4).
            const string row = Unit1 + "#1/";
            Assert.Equal("2", Text(row + "Buy/ItemRequirement[units.ship002]/Level"));
            Assert.False(Get<Button>(row + "Buy").interactable);
            Slot(1).SetUnit("units.ship002", UnitAction.Merged);
            Assert.Equal("10", Text(row + "Buy/ItemPriceViewUnitGem[units.ship002.priceInGems]/Right/Amount"));
            Assert.Equal("gems", Get<Image>(row + "Buy").sprite.name);
            Click(row + "Buy");
            Assert.Equal("units.ship002", Slot(2).UnitId);
            Assert.Equal(0, Resource("resources.gems").Value);
            Assert.True(Get<Button>(row + "Buy").interactable);
            Click(row + "Buy");
            Assert.True(Shown(Gems) && !Shown(Shop));
        }
    }
}
