/*
 * Drives the merge game's shop, store and purchase screens end to end through a scripted player
 * and checks the resulting data and UI. Each test first calls Start, which clears the in-app
 * listener's static store handles and boots the game. The tests then act through UI reactions,
 * clicks on scene paths or direct calls on the listener, and read the results back from data
 * records and on-screen components. FakeStore.PayNextPurchase decides whether the next real-money
 * buy is paid: without it, a buy leaves counts and gems unchanged.
 */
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
        /// <summary>
        /// Scene paths are built by concatenating these prefixes; a "#1" suffix is how these tests
        /// reach the second child that shares a name, such as the second unit row or the big gem
        /// pack.
        /// </summary>
        private const string UI = "UIMain/";
        private const string Shop = UI + "WindowShop(Clone)/";
        private const string Gems = UI + "WindowGemShop(Clone)/";
        private const string Unit1 = Shop + "Units/Rows/ItemShopUnit(Clone)";
        /// <summary>
        /// Product ids shared by the real-money tests; StoreStartAndProductSync expects all four to
        /// report the same store price.
        /// </summary>
        private const string Small = "purchases.gems.small", Big = "zalrarel.mergeship.purchases.gems.big";
        private const string Vip = "zalrarel.mergeship.purchases.vip", NoAds = "zalrarel.mergeship.purchases.adsremove";

        private static DataPurchase Purchase(string id) => ReferenceType.Purchases.GetData<DataPurchase>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        /// <summary>
        /// Board slots are indexed from 0, and Items[i] is cast to DataSlot, so an index past the
        /// slot list or a non-slot item fails the test at once.
        /// </summary>
        private static DataSlot Slot(int i) => (DataSlot)ReferenceType.Slots.GetDatas<DataSlots>().Items[i];
        /// <summary>
        /// Reads whichever page the UI currently shows, so an assert against it only holds once the
        /// reaction or click that changes it has finished.
        /// </summary>
        private static Page Page => StaticType.UI.Instance<IUI>().CurrentPage;
        private static string Text(string path) => Host.Find(path).GetComponent<TMP_Text>().text;
        private static bool Shown(string path) => Host.Find(path).activeInHierarchy;
        private static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
        /// <summary>
        /// Sends the same shop-buy reaction a shop row would send; ShopBuyDispatcher passes an
        /// extra true to the same reaction for a fast buy.
        /// </summary>
        private static void Buy(ReferenceType type, string id) => StaticType.UI.Reaction(Message.ItemShopBuy, type, id);

        /// <summary>
        /// The board after loading; the store listener keeps its store in statics, which a new run
        /// of the program starts without.
        /// </summary>
        private static void Start(bool restart = false)
        {
            // Both fields are nulled through reflection so the listener sets up its store again;
            // otherwise a store from an earlier test would stay in place.
            foreach (string store in new[] { "storeController", "storeExtensionProvider" })
            {
                typeof(InAppListener).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            // Restart keeps the saved profile: Subscriptions relies on this to see the consumable
            // count survive while the VIP count is taken back.
            if (restart) Play.Restart("mergegames"); else Play.Start("mergegames");
            Play.Do("wait 1");
            Play.Agree();
        }

        private static void Click(string path, float wait = 0.5f)
        {
            Play.Do("click " + path);
            // Formats the wait with the invariant culture so the command always reads "0.5", never
            // "0,5" under a culture that uses a comma as decimal separator.
            Play.Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Shop windows are opened through buttons on the shops panel; "Shop", "Gems" and "Boosts"
        /// are the button names these tests use.
        /// </summary>
        private static void Open(string button) => Click(UI + "PanelShops(Clone)/" + button);

        [Fact]
        public void ShopBuyDispatcher()
        {
            // The first buy spends all starting gold, which shows that ship001 costs exactly the
            // 100 gold that UnitRow reads from its price.
            Start();
            Buy(ReferenceType.Units, "units.ship001");
            Assert.Equal("units.ship001", Slot(0).UnitId);
            Assert.Equal(0, Resource("resources.gold").Value);
            Assert.Equal(Page.Base, Page);
            // A regular buy of a unit that has a level-up unit offers the free upgrade; a fast buy doesn't.
            Prefabs.Set(ReferenceType.Units.GetRef<ReferenceUnit>("units.ship001"), "levelOnUpgrade", 2L);
            Resource("resources.gold").Increment(1000);
            // The trailing true marks this as a fast buy, and the page stays Base. The regular buy
            // two lines below lands in slot 2 because slots 0 and 1 are already taken.
            StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.Units, "units.ship001", true);
            Assert.Equal(Page.Base, Page);
            Buy(ReferenceType.Units, "units.ship001");
            Assert.Equal(Page.UnitFreeUpgrade, Page);
            Assert.Equal("units.ship001", Slot(2).UnitId);
            // A permanent bonus grade queues its congratulation until a window closes; a time warp pays its reward.
            Buy(ReferenceType.PermatentBonuses, "permanentBonuses.unitsDiscount");
            Assert.Equal(1, ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>("permanentBonuses.unitsDiscount").Grade);
            Buy(ReferenceType.TimeWarps, "timeWarps.hour1");
            // Gems fall from the starting 10 to 0, which matches the 10-gem price that TimeWarpRow
            // reads from the warp row.
            Assert.Equal((0.0, 1L), (Resource("resources.gems").Value, ReferenceType.TimeWarps.GetData<DataTimeWarp>("timeWarps.hour1").Count));
            Assert.True(Resource("resources.gold").Value > 586);
            // Opening and closing the shop is what releases the queued congratulation, so the page
            // only becomes Congratulation after Close.
            Open("Shop");
            Click(Shop + "Close");
            Assert.Equal(Page.Congratulation, Page);
        }

        [Fact]
        public void RealMoneyBuyRoute()
        {
            Start();
            Buy(ReferenceType.Purchases, Small);
            // Without PayNextPurchase the buy is left unpaid: the count stays 0, and gems keep
            // their starting 10.
            Assert.Equal(0, Purchase(Small).Count);
            Assert.Equal(10, Resource("resources.gems").Value);
            FakeStore.PayNextPurchase = true;
            Buy(ReferenceType.Purchases, Small);
            Assert.Equal(1, Purchase(Small).Count);
            // The paid small pack adds 50 gems, so 10 plus 50 gives 60. GemPackRow shows the same
            // 50 on the pack.
            Assert.Equal(60, Resource("resources.gems").Value);
        }

        [Fact]
        public void StoreStartAndProductSync()
        {
            Start();
            foreach (string id in new[] { Small, Big, Vip, NoAds })
            {
                // Every product is expected to report the same fake price, in three forms: the
                // display string, the ISO code and the decimal.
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
                // The flag is set before each buy because it covers only the next purchase; set
                // once, it would leave the second product unpaid.
                FakeStore.PayNextPurchase = true;
                StaticType.InAppListener.Instance<IInAppListener>().BuyPurchase(id);
            }
            Assert.Equal(1, Purchase(Vip).Count);
            // The eleven-second wait before restarting gives the game time to save the owned VIP
            // and the big pack.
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
            // The first call runs without the pay flag, so the count must stay 0.
            listener.BuyPurchase(Big);
            Assert.Equal(0, Purchase(Big).Count);
            FakeStore.PayNextPurchase = true;
            listener.BuyPurchase(Big);
            Assert.Equal(1, Purchase(Big).Count);
            // Exactly one transaction id is recorded for the paid buy, and it carries the fake
            // store's prefix.
            Assert.StartsWith("fake-", Purchase(Big).Transactions.Single());
            // The big pack adds 300 gems to the starting 10, giving 310.
            Assert.Equal(310, Resource("resources.gems").Value);
        }

        [Fact]
        public void RestorePurchases()
        {
            Start();
            // Log lines are captured from here on so the restore reaction's failure message can be
            // found.
            var log = Log.Catch();
            StaticType.UI.Reaction(Message.RestoreTransactions);
            // The restore message names the running platform; this test expects the Linux player,
            // where restoring is not supported.
            Assert.Contains("Log: RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.Lines);
        }

        [Fact]
        public void UnitShopWindow()
        {
            Start();
            Open("Shop");
            // The unit tab is expected to build one row per unit, ten in all.
            Assert.Equal(10, Host.Find(Shop + "Units/Rows").transform.childCount);
            Assert.True(Shown(Shop + "Units") && !Shown(Shop + "Others") && Shown(Shop + "TabUnits/On"));
            // Vertical scrolling is off on this first open and on once the main tutorial is marked
            // completed.
            Assert.False(Get<ScrollRect>(Shop + "Units").vertical);
            Click(Shop + "TabOthers");
            Assert.True(Shown(Shop + "Others") && !Shown(Shop + "Units") && Shown(Shop + "TabUnits/Off"));
            // Filling the four slots leaves no room on the board for the later buy through the
            // row.
            for (int i = 0; i < 4; i++) Slot(i).SetUnit("units.ship001", UnitAction.Bought);
            Click(Shop + "Close");
            ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main").IsCompleted = true;
            // The extra argument 1 opens the shop on its second tab, which is why Others is shown
            // after the short wait.
            StaticType.UI.Reaction(Message.RequestPage, Page.Shop, 1);
            Play.Do("wait 0.1");
            Assert.True(Get<ScrollRect>(Shop + "Units").vertical && Shown(Shop + "Others"));
            Click(Shop + "TabUnits");
            Click(Unit1 + "/Buy");
            // With every slot taken, buying shows the simple panel with the full count, 4 of 4,
            // instead of placing a unit.
            Assert.Equal("4/4", Text(UI + "PanelSimpleShow/Panel/Caption"));
            Assert.True(Shown(UI + "PanelSimpleShow/Panel"));
        }

        [Fact]
        public void ShopCloseAd()
        {
            Start();
            void Visit() { Open("Shop"); Click(Shop + "Close"); }
            Visit();
            // A close during the first 30 seconds is not counted.
            Assert.Equal(0, Resource("resources.shopCloseCount").Value);
            Play.Do("wait 30");
            // Every third close after the first 30 s shows an ad, then the ads-free offer once a day.
            for (int i = 0; i < 3; i++) Visit();
            Assert.Equal(3, Resource("resources.shopCloseCount").Value);
            // The third counted close shows one ad. On that day it also opens the ads-free offer
            // and stores the day of the year in longs.removeadsDate.
            Assert.Equal(1, Resource("resources.ads").Value);
            Assert.Equal(Page.GetADSFree, Page);
            Assert.Equal(System.DateTime.Now.DayOfYear, ReferenceType.Longs.GetData<DataLong>("longs.removeadsDate").Value);
            for (int i = 0; i < 3; i++) Visit();
            Assert.Equal(2, Resource("resources.ads").Value);
            // The next ad, on the sixth close, does not reopen the offer on the same day, so the
            // page returns to Main.
            Assert.Equal(Page.Main, Page);
            FakeStore.PayNextPurchase = true;
            Purchase(NoAds).Buy();
            for (int i = 0; i < 3; i++) Visit();
            // Once the ads removal is owned, closes still count, 6 plus 3 giving 9, but the ad
            // count stays at 2.
            Assert.Equal(9, Resource("resources.shopCloseCount").Value);
            Assert.Equal(2, Resource("resources.ads").Value);
        }

        [Fact]
        public void UnitRow()
        {
            Start();
            Open("Shop");
            // An unowned unit shows a masked name and its slot icon until it is bought; after the
            // buy the name switches to its text key.
            Assert.Equal("??????", Text(Unit1 + "/Name"));
            Assert.Equal("unit_1_slot", Get<Image>(Unit1 + "/Icon").sprite.name);
            Assert.Equal("100", Text(Unit1 + "/Buy/ItemPriceViewUnit[units.ship001.price]/Right/Amount"));
            Assert.Equal("gold", Get<Image>(Unit1 + "/Buy").sprite.name);
            Click(Unit1 + "/Buy");
            Assert.Equal("units.ship001", Slot(0).UnitId);
            Assert.Equal("units.ship001.name", Text(Unit1 + "/Name"));
            // Ship001's row is disabled and marked unavailable after the buy, while ship002's row,
            // further down, stays buyable after its buy.
            Assert.Equal("unavailable", Get<Image>(Unit1 + "/Buy").sprite.name);
            Assert.False(Get<Button>(Unit1 + "/Buy").interactable);
            // The second ship: its requirement until one is owned, then its gem price (gold comes with ship 4).
            const string row = Unit1 + "#1/";
            Assert.Equal("2", Text(row + "Buy/ItemRequirement[units.ship002]/Level"));
            Assert.False(Get<Button>(row + "Buy").interactable);
            // Merging a ship002 onto the board meets the level 2 requirement, so the requirement
            // view is replaced by the gem price.
            Slot(1).SetUnit("units.ship002", UnitAction.Merged);
            Assert.Equal("10", Text(row + "Buy/ItemPriceViewUnitGem[units.ship002.priceInGems]/Right/Amount"));
            Assert.Equal("gems", Get<Image>(row + "Buy").sprite.name);
            Click(row + "Buy");
            Assert.Equal("units.ship002", Slot(2).UnitId);
            // Ship002 costs 10 gems, which uses up the starting 10.
            Assert.Equal(0, Resource("resources.gems").Value);
            Assert.True(Get<Button>(row + "Buy").interactable);
            Click(row + "Buy");
            // A second click with no gems left switches to the gem shop and hides the unit shop.
            Assert.True(Shown(Gems) && !Shown(Shop));
            // Owning ship 4 prices the first ship in ads.
            Slot(3).SetUnit("units.ship004", UnitAction.Merged);
            Open("Shop");
            // Ship001's row is rebuilt with its ads price: the button sprite turns to "ads" and
            // the button can be pressed again.
            Assert.Equal(("ads", true), (Get<Image>(Unit1 + "/Buy").sprite.name, Get<Button>(Unit1 + "/Buy").interactable));
            Assert.NotNull(Host.Find(Unit1 + "/Buy/ItemPriceViewUnit[units.ship001.priceAds]"));
        }

        [Fact]
        public void GemPackRow()
        {
            Start();
            Open("Gems");
            const string small = Gems + "Packs/Grid/ItemShopGem(Clone)/", big = Gems + "Packs/Grid/ItemShopGem(Clone)#1/";
            // The small pack has neither the sale nor the hot badge; the big pack shows both,
            // along with the store price on its buy button.
            Assert.Equal(("gems", "50", false, false), (Get<Image>(small + "Icon").sprite.name, Text(small + "Amount"), Shown(small + "Sale"), Shown(small + "Hot")));
            Assert.Equal(("gems_big", "300", "+20%", "HOT", "0.99 USD"),
                (Get<Image>(big + "Icon").sprite.name, Text(big + "Amount"), Text(big + "Sale/Text"), Text(big + "Hot/Text"), Text(big + "Buy/Cost")));
            Click(big + "Buy");
            // An unpaid click through the row leaves the count at 0, the same as a direct buy.
            Assert.Equal(0, Purchase(Big).Count);
            FakeStore.PayNextPurchase = true;
            Click(big + "Buy");
            Assert.Equal(1, Purchase(Big).Count);
        }

        [Fact]
        public void GemShopWindow()
        {
            Start();
            Open("Gems");
            Assert.Equal(2, Host.Find(Gems + "Packs/Grid").transform.childCount);
            // Two packs are laid out in 291 by 291 cells.
            Assert.Equal(new Vector2(291, 291), Get<GridLayoutGroup>(Gems + "Packs/Grid").cellSize);
            // The old price is three times the sale price, 3 × 0.99 = 2.97, matching the "x3"
            // bonus; the timer starts at one hour.
            Assert.Equal(("x3", "0.99 USD", "2.97USD", "01:00:00"), (Text(Gems + "Sale/Bonus/Text"), Text(Gems + "Sale/Price"), Text(Gems + "Sale/OldPrice"), Text(Gems + "Sale/Timer/Text")));
            Assert.False(Shown(Gems + "RemoveAds"));
            Click(Gems + "Sale/Get");
            // The sale product is bought without the pay flag, so its count stays 0.
            Assert.Equal(0, Purchase("zalrarel.mergeship.purchases.sale").Count);
            Click(Gems + "Header/ItemHeader(Clone)/Button");
            Assert.False(Shown(Gems));
            // With the sale over the remove-ads offer shows; opened from the shop, exit goes back there.
            Resource("resources.time.sale").Set(ExtensionsBase.CurrentTime() - 3601);
            // Page.Shop is passed as the page to return to, which is why the header button brings
            // the unit shop back.
            StaticType.UI.Reaction(Message.RequestPage, Page.GemShop, Page.Shop);
            Play.Do("wait 0.1");
            Assert.True(!Shown(Gems + "Sale") && Shown(Gems + "RemoveAds"));
            Click(Gems + "Header/ItemHeader(Clone)/Button");
            Assert.True(Shown(Shop) && !Shown(Gems));
        }

        [Fact]
        public void PriceView()
        {
            Start();
            Open("Shop");
            const string view = Unit1 + "/Buy/ItemPriceViewUnit[units.ship001.price]/";
            // The default view shows the amount on the right, with gold icon and back, and hides
            // the left label.
            Assert.Equal(("100", "gold", "gold_back", false), (Text(view + "Right/Amount"), Get<Image>(view + "Icon").sprite.name, Get<Image>(view + "Back").sprite.name, Shown(view + "Left/Label")));
            var price = new ReferencePriceResource { ResourceId = "resources.gems", Amount = 50, TextRight = "{0} coins", TextLeft = "lbl_owned" };
            var button = Host.Find(Unit1 + "/Buy").GetComponent<Button>();
            button.interactable = false;
            // The true argument passes this price view the disabled button along with the
            // HideRight option.
            var swapped = UIItemType.ItemPriceViewUnit.Create<ItemPriceViewMergeGames>(Host.Find(Shop).transform, price, true, button,
                new List<ItemPriceViewMergeGames.PriceViewOption> { ItemPriceViewMergeGames.PriceViewOption.HideRight });
            const string path = Shop + "ItemPriceViewUnit[]/";
            // The view is expected to swap the texts: the right-hand text "{0} coins" shows as "50
            // coins" on the left label, and the left key lbl_owned shows as "Owned" in the right
            // amount. The label takes the "disabled" font because the button was made
            // non-interactable.
            Assert.Equal(("50 coins", "Owned", "gems", "disabled"), (Text(path + "Left/Label"), Text(path + "Right/Amount"), Get<Image>(path + "Icon").sprite.name, Get<TMP_Text>(path + "Left/Label").font.name));
            Assert.True(!Shown(path + "Right") && Shown(path + "Left"));
            // When the left text is emptied and the view updated, the right amount is hidden.
            price.TextLeft = "";
            swapped.UpdateItem(price);
            Assert.False(Shown(path + "Right/Amount"));
        }

        [Fact]
        public void RequirementAndStatViews()
        {
            Start();
            Open("Shop");
            const string requirement = Unit1 + "#1/Buy/ItemRequirement[units.ship002]/";
            Assert.Equal(("2", "unit_2_hidden_hidden"), (Text(requirement + "Level"), Get<Image>(requirement + "Icon").sprite.name));
            // SetValue replaces the requirement's level text directly.
            Host.Find(requirement).GetComponent<ItemRequirementViewMergeGames>().SetValue("??");
            Assert.Equal("??", Text(requirement + "Level"));
            const string stat = Unit1 + "/Characters/ItemEarningView(Clone)/";
            Assert.Equal(("Earning", "3/label_sec", false), (Text(stat + "Name"), Text(stat + "Value"), Shown(stat + "Unavailable")));
            // The slider value is compared to 3.64 at two decimal places.
            Assert.Equal(3.64f, Get<Slider>(stat + "Slider").value, 2);
            UIItemType.ItemEarningView.Create(Host.Find(Shop).transform, "character_earning", 2500000f, true, "/sec");
            // An earning of 2,500,000 is abbreviated to "2,500k" and the unit is appended; the
            // true flag shows the Unavailable marker.
            Assert.Equal(("2,500k/sec", true), (Text(Shop + "ItemEarningView(Clone)/Value"), Shown(Shop + "ItemEarningView(Clone)/Unavailable")));
        }

        [Fact]
        public void ParameterGiftAndOfferViews()
        {
            Start();
            Transform root = Host.Find(UI + "PanelShops(Clone)").transform;
            var parameter = UIItemType.ItemParameterView.Create(root, "character_earning", "lbl_owned", "UI/Icons/speed", 5);
            // The trailing 5 is stored as the parameter view's ID.
            Assert.Equal(("Earning", "Owned", 5), (Text(UI + "PanelShops(Clone)/ItemParameterView(Clone)/Caption"), Text(UI + "PanelShops(Clone)/ItemParameterView(Clone)/Value"), parameter.ID));
            // An empty last argument leaves the right image on its "offer_right" sprite.
            UIItemType.ItemOfferView.Create(root, "UI/Icons/gems", "label_hot", "");
            const string offer = UI + "PanelShops(Clone)/ItemOfferView(Clone)/";
            Assert.Equal(("gems", "HOT", "offer_right"), (Get<Image>(offer + "Left").sprite.name, Text(offer + "Text"), Get<Image>(offer + "Right").sprite.name));
            Click(UI + "Bonuses(Clone)/VIP/Offer");
            // The VIP window is opened from the bonuses offer, and its gifts are read by index, 0
            // and 2.
            Assert.Equal(("+50%", "-20%"), (Text(UI + "WindowVIP(Clone)/Gifts/0/ItemSpecialGift(Clone)/Info"), Text(UI + "WindowVIP(Clone)/Gifts/2/ItemSpecialGift(Clone)/Info")));
        }

        [Fact]
        public void AdsFreeWindow()
        {
            Start();
            const string window = UI + "WindowGetADSFree(Clone)/";
            StaticType.UI.Reaction(Message.RequestPage, Page.GetADSFree);
            Play.Do("wait 0.1");
            Assert.Equal("0.99 USD", Text(window + "Buy/Caption"));
            Click(window + "Buy");
            // An unpaid buy closes the window back to Main and leaves the count at 0, so the test
            // requests the window again before the paid try.
            Assert.Equal((0L, Page.Main), (Purchase(NoAds).Count, Page));
            StaticType.UI.Reaction(Message.RequestPage, Page.GetADSFree);
            FakeStore.PayNextPurchase = true;
            Click(window + "Buy");
            Assert.Equal(1, Purchase(NoAds).Count);
        }

        [Fact]
        public void PermanentBonusRows()
        {
            Start();
            Open("Shop");
            Click(Shop + "TabOthers");
            const string rows = Shop + "Others/Rows/", one = rows + "ItemShopOthers[permanentBonuses.unitsDiscount.1]/", two = rows + "ItemShopOthers[permanentBonuses.unitsDiscount.2]/";
            // Substring(32) skips the 15-character row prefix plus the 17-character bonus prefix,
            // and TrimEnd drops the closing bracket; only the first three rows are read.
            string[] Order() => Enumerable.Range(0, 3).Select(i => Host.Find(rows).transform.GetChild(i).name.Substring(32).TrimEnd(']')).ToArray();
            Assert.Equal(new[] { "unitsDiscount.1", "trackEarning.1", "unitsDiscount.2" }, Order());
            // Grade 1 costs 500 and starts disabled; the starting gold is below that, and grade 2
            // stays locked until grade 1 is owned.
            Assert.Equal(("Lv.1", "500", false), (Text(one + "Level").Trim('(', ')'), Text(one + "Buy/ItemPriceOthersView[]/Right/Amount"), Get<Button>(one + "Buy").interactable));
            Assert.True(Shown(two + "Lock") && !Shown(two + "Buy"));
            Resource("resources.gold").Increment(500);
            Click(one + "Buy");
            Assert.True(Shown(one + "Owned") && !Shown(one + "Buy") && Shown(two + "Buy") && !Shown(two + "Lock"));
            // After the buy the owned grade moves to the end of the list and grade 2 unlocks.
            Assert.Equal(new[] { "trackEarning.1", "unitsDiscount.2", "unitsDiscount.1" }, Order());
            // The boost shop's tycoon row: the next grade's price and value, then the top grade.
            const string tycoon = UI + "WindowTycoonShop(Clone)/Bonuses/ItemShopTycoon(Clone)/";
            Open("Boosts");
            // Gold is back at 100 after the 500 spent, below the 300 the first tycoon grade costs,
            // so its button is off.
            Assert.Equal(("0%", "25%", "300", "Level up", false), (Text(tycoon + "From"), Text(tycoon + "To"), Text(tycoon + "Buy/Cost"), Text(tycoon + "Buy/Text"), Get<Button>(tycoon + "Buy").interactable));
            // 1800 covers exactly both tycoon grades, 300 plus 1,500, which is why the final
            // button is off at Max level.
            Resource("resources.gold").Increment(1800);
            // The window is opened again after adding gold so the tycoon row shows the new
            // balance.
            Open("Boosts");
            Click(tycoon + "Buy");
            Assert.Equal(("25%", "50%", "1,500", true), (Text(tycoon + "From"), Text(tycoon + "To"), Text(tycoon + "Buy/Cost"), Get<Button>(tycoon + "Buy").interactable));
            Click(tycoon + "Buy");
            Assert.Equal(("50%", "Max level", false, false), (Text(tycoon + "From"), Text(tycoon + "Buy/Text"), Shown(tycoon + "Buy/Cost"), Get<Button>(tycoon + "Buy").interactable));
            // The boost-shop grade row (no window builds it): its price, and the button on only when payable.
            var grade = ReferenceType.PermatentBonuses.GetRef<ReferencePermanentBonus>("permanentBonuses.trackEarning").Grades.ItemsByLevel[1];
            // The shared profile is cast to IPayer for this row; grade index 1 is expected to cost
            // 1,000, more than the gold left, so the button is off.
            var row = UIItemType.ItemBoostShop.Create<ItemBoostShopMergeGames>(Host.Find(UI + "PanelShops(Clone)").transform, grade, (IPayer)StaticType.ProfileCommon.Instance());
            Assert.Equal(("1,000", false), (Text(UI + "PanelShops(Clone)/ItemBoostShop(Clone)/Buy/ItemPriceView[]/Right"), Get<Button>(UI + "PanelShops(Clone)/ItemBoostShop(Clone)/Buy").interactable));
        }

        [Fact]
        public void TimeWarpRow()
        {
            Start();
            // Records the UI's reactions so the page requests made by the buy can be inspected
            // afterwards.
            var heard = Listener.On(StaticType.UI);
            // Puts a ship on the board before the warp, so an hour of its earnings gives a reward
            // to show in the congratulation.
            Slot(0).SetUnit("units.ship001", UnitAction.Moved);
            Open("Boosts");
            const string row = UI + "WindowBoostShop(Clone)/Warps/ItemShopBoost(Clone)/";
            Assert.Equal(("timeWarps.hour1.name", "10"), (Text(row + "Name"), Text(row + "Buy/ItemPriceViewBoostShop[timeWarps.hour1.gems]/Right/Amount")));
            Click(row + "Buy");
            Assert.Equal((0.0, 1L), (Resource("resources.gems").Value, ReferenceType.TimeWarps.GetData<DataTimeWarp>("timeWarps.hour1").Count));
            // The last page request with more than one parameter opens CongratulationBoost, and
            // its third parameter names BoostShop as the page to return to.
            Assert.Equal(Page.CongratulationBoost, heard.Parameters.Last(p => p.Length > 1 && p[0] is Page)[0]);
            Assert.Equal(Page.BoostShop, heard.Parameters.Last(p => p.Length > 1 && p[0] is Page)[2]);
            Assert.Equal("14,400", Text(UI + "WindowIPriceCongratulate(Clone)/Text"));
            // A wait of one second instead of the default 0.5 before checking that the boost shop
            // is back.
            Click(UI + "WindowIPriceCongratulate(Clone)/Exit", 1);
            Assert.True(Shown(UI + "WindowBoostShop(Clone)"));
            // The gems are spent by now, so this click sends the player to the gem shop, and
            // closing that returns to the boost shop.
            Click(row + "Buy");
            Assert.True(Shown(Gems) && !Shown(UI + "WindowBoostShop(Clone)"));
            Click(Gems + "Header/ItemHeader(Clone)/Button");
            Assert.True(Shown(UI + "WindowBoostShop(Clone)"));
        }

        [Fact]
        public void BoostAndTycoonShops()
        {
            Start();
            Open("Boosts");
            // One warp row and one tycoon row are built.
            Assert.Equal((1, 1), (Host.Find(UI + "WindowBoostShop(Clone)/Warps").transform.childCount, Host.Find(UI + "WindowTycoonShop(Clone)/Bonuses").transform.childCount));
            Assert.Equal("permanentBonuses.offlineEarnings.name <size=28>(Lv. 1)", Text(UI + "WindowTycoonShop(Clone)/Bonuses/ItemShopTycoon(Clone)/Description"));
            Resource("resources.gems").Increment(10);
            Buy(ReferenceType.TimeWarps, "timeWarps.hour1");
            Assert.Equal("10", Text(UI + "WindowBoostShop(Clone)/Warps/ItemShopBoost(Clone)/Buy/ItemPriceViewBoostShop[timeWarps.hour1.gems]/Right/Amount"));
            // Buying a warp does not add rows: both counts stay at 1 after the buy.
            Assert.Equal((1, 1), (Host.Find(UI + "WindowBoostShop(Clone)/Warps").transform.childCount, Host.Find(UI + "WindowTycoonShop(Clone)/Bonuses").transform.childCount));
        }

        [Fact]
        public void PurchasesRefused()
        {
            Start();
            // With all four slots full, the unit buy below is refused and the 100 gold stays.
            for (int i = 0; i < 4; i++) Slot(i).SetUnit("units.ship001", UnitAction.Bought);
            // With zero gems the warp is refused and its count stays 0; an unknown product id
            // changes none of the values asserted next.
            Resource("resources.gems").Set(0);
            Buy(ReferenceType.Units, "units.ship001");
            Buy(ReferenceType.TimeWarps, "timeWarps.hour1");
            StaticType.InAppListener.Instance<IInAppListener>().BuyPurchase("unknown");
            Assert.Equal((100.0, 0L), (Resource("resources.gold").Value, ReferenceType.TimeWarps.GetData<DataTimeWarp>("timeWarps.hour1").Count));
            Slot(1).SetUnit(null, UnitAction.Removed);
            Slot(2).SetUnit(null, UnitAction.Removed);
            // Ship002 is refused, being neither required-for nor payable. The first ship001 takes
            // slot 1 and spends the 100 gold, and the second is refused, so slot 2 stays empty.
            Buy(ReferenceType.Units, "units.ship002");
            Buy(ReferenceType.Units, "units.ship001");
            Buy(ReferenceType.Units, "units.ship001");
            Assert.Equal(("units.ship001", null, 0.0), (Slot(1).UnitId, Slot(2).UnitId, Resource("resources.gold").Value));
        }
    }
}
