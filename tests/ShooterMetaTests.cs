/*
 * Drives the shooter's meta game through scripted play and checks the results: each test starts
 * the game, acts through clicks, typed text, console lines, raised network events or messages sent
 * straight to the UI, then reads profile fields, shop states, UI texts or messages heard by a
 * Listener. The helpers at the top wrap these steps. Start passes the loading screen, SignIn fills
 * the login window, Cheat types a console line, and Get, Text and Active look objects up under the
 * UIMain root. Relaunching with Start(true) is how tests check what was saved. A Listener is
 * attached just before the step whose messages matter, so its Heard and Parameters lists line up
 * index by index and hold only what came after. Battle tests enter a running battle through
 * Battle(), and some open a minimal Room connector so the match rules can run without a network.
 */
using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShooterMetaTests
    {
        /// <summary>The shooter started and its loading screen passed: the base page.</summary>
        private static void Start(bool again = false)
        {
            // The tests rely on a plain start giving the default profile (1000000 credits, login
            // "Player"), while a restart keeps what the previous run saved, as PlayerPrefsProfile
            // shows.
            if (again)
            {
                Play.Restart("shooter");
            }
            else
            {
                Play.Start("shooter");
            }
            // The one-second wait lets the loading screen finish before Play.Agree is called, so
            // the base page is ready for the clicks that follow Start.
            Play.Do("wait 1");
            Play.Agree();
        }

        /// <summary>
        /// Play.Do is expected to return an empty string, so a click that comes back with any text
        /// fails the test at the click itself rather than at a later, less clear assertion.
        /// </summary>
        private static void Click(string path) => Assert.Equal("", Play.Do("click UIMain/" + path));

        private static void Type(string path, string text)
        {
            // Clicking the field first puts it in focus, so the typed text goes into this input
            // rather than the one used before.
            Click(path);
            Play.Do("type " + text);
        }

        /// <summary>The player opens the login page, types a login and a password and signs in.</summary>
        private static void SignIn(string login = "Tester", string password = "secret")
        {
            Click("PanelMain(Clone)/Login");
            Type("WindowLogin(Clone)/Login", login);
            Type("WindowLogin(Clone)/Password", password);
            Click("WindowLogin(Clone)/SignIn");
        }

        /// <summary>A line typed into the developer console.</summary>
        private static void Cheat(string line)
        {
            // The backquote key opens the console, Return submits the line, and the second
            // backquote closes the console again, so later clicks and keys reach the game and not
            // the console.
            Play.Do("key BackQuote");
            Play.Do("type " + line);
            Play.Do("key Return");
            Play.Do("key BackQuote");
        }

        /// <summary>
        /// Get, Text and Active all prefix "UIMain/", so paths such as "PanelMain(Clone)/Login"
        /// name objects below that root and must not repeat it.
        /// </summary>
        private static T Get<T>(string path) => Host.Find("UIMain/" + path).GetComponent<T>();

        private static string Text(string path) => Get<Text>(path).text;

        /// <summary>
        /// activeInHierarchy is false whenever any parent is inactive, so a button inside a hidden
        /// window reads as not shown even when its own flag is on.
        /// </summary>
        private static bool Active(string path) => Host.Find("UIMain/" + path).activeInHierarchy;

        /// <summary>
        /// Delivers the message with its parameters to the UI instance's Reaction, which lets a
        /// test trigger a window's reaction without clicking anything.
        /// </summary>
        private static void Send(Message message, params object[] parameters) => StaticType.UI.Reaction(message, parameters);

        /// <summary>
        /// Looked up again on each read, so after a restart it returns the profile on the new
        /// Battle object rather than the one from the previous run.
        /// </summary>
        private static Profile Pro => Host.Find("Battle").GetComponent<Profile>();

        /// <summary>
        /// The container is queried on each call, which is why ShopItemState fetches its entities
        /// again after a restart instead of keeping the old references.
        /// </summary>
        private static IShopEntity Shop(int id) => StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(id);

        [Fact]
        public void PlayerPrefsProfile()
        {
            Start();
            // The default profile: 1000000 credits and 1000000 experience, login "Player", one
            // slot and unit 0.
            Assert.Equal((1000000, 1000000, "Player", 1, 0), (Pro.Credits, Pro.Expa, Pro.Login, Pro.Slots, Pro.UnitID));
            // A fresh start stores the running build's version under the version key; the rest of
            // the test depends on that stored value.
            Assert.Equal(StaticType.DevelopmentInfo.Instance<IDevelopmentInfo>().Version, SaveKey.Version.Get(""));
            Pro.Credits = 1234;
            Pro.Login = "Ann";
            Play.Restart("shooter");
            Assert.Equal((1234, "Ann"), (Pro.Credits, Pro.Login));
            // Writing an older version makes the next launch treat the save as outdated, so it
            // returns to the defaults and the 1234 credits and the login "Ann" set above are gone.
            SaveKey.Version.Set("0.0");
            Play.Restart("shooter");
            Assert.Equal((1000000, "Player"), (Pro.Credits, Pro.Login));
        }

        [Fact]
        public void ProfileReactions()
        {
            Start();
            // The console lines set credits and experience directly; the restart just after shows
            // both values were saved.
            Cheat("credits 400");
            Cheat("expa 70");
            Assert.Equal((400, 70), (Pro.Credits, Pro.Expa));
            Start(true);
            Assert.Equal((400, 70), (Pro.Credits, Pro.Expa));
            // With the saved unit key at 1, a HeroChase of 0 leaves UnitID at 0; the SignIn to the
            // base page then loads the saved 1 and sends a HeroChase carrying 1, read from the
            // last HeroChase heard.
            SaveKey.Unit.Set(1);
            Listener heard = Listener.On(StaticType.UI);
            Send(Message.HeroChase, 0);
            Assert.Equal(0, Pro.UnitID);
            Send(Message.SignIn, Page.Base);
            Assert.Equal(1, Pro.UnitID);
            Assert.Equal(1, heard.Parameters[heard.Heard.LastIndexOf(Message.HeroChase)].Get<int>(0));
            // This WeaponChase takes a slot and a weapon ID; after the restart the secondary slot
            // holds 7, while the primary slot, never chosen, reports -1 for empty.
            Send(Message.WeaponChase, WeaponSlot.Secondary, 7);
            Start(true);
            Assert.Equal(7, Pro.GetWeaponIdInSlot(WeaponSlot.Secondary));
            Assert.Equal(-1, Pro.GetWeaponIdInSlot(WeaponSlot.Primary));
            Send(Message.WeaponChase, WeaponSlot.Primary, 3);
            // A DeselectSlot of 0 leaves weapon 3 in the primary slot in this state.
            Send(Message.DeselectSlot, 0);
            Assert.Equal(3, Pro.GetWeaponIdInSlot(WeaponSlot.Primary));
            // With the field named "stack" set to true, going to battle on "main" empties the
            // primary slot back to -1.
            Prefabs.Set(Pro, "stack", true);
            Pro.Reaction(Message.ToBattle, "main");
            Assert.Equal(-1, Pro.GetWeaponIdInSlot(WeaponSlot.Primary));
        }

        [Fact]
        public void EntityCatalogue()
        {
            Start();
            Listener heard = Listener.On(StaticType.UI);
            SignIn();
            // EntitiesInited carries both catalogues in one message: two units and six shop items,
            // each list read by its type.
            object[] inited = heard.Parameters[heard.Heard.IndexOf(Message.EntitiesInited)];
            Assert.Equal(2, inited.Get<List<IUnitEntity>>(0).Count);
            // The shop list keeps load order, not ID order, and includes an item with ID -1
            // between weapons 1 and 3.
            Assert.Equal(new[] { 2, 1, -1, 3, 4, 7 }, inited.Get<List<IShopEntity>>(0).Select(entity => entity.ID));
            Assert.Equal("iSoldier", heard.Parameters[heard.Heard.IndexOf(Message.EntityUpdated)].Get<IUnitEntity>(0).Name);
            Send(Message.WeaponChase, 2, 1);
            object[] chase = heard.Parameters.Last(parameters => parameters.Get<IWeaponEntity>(0) != null);
            // The reaction is found as the last parameter set carrying a weapon entity;
            // Get<int>(0) and Get<int>(1) read the first and second int in it, here ID 2 and index
            // 1, next to the AssaultRifle class and Primary slot.
            Assert.Equal((2, WeaponClass.AssaultRifle, WeaponSlot.Primary, 1), (chase.Get<int>(0), chase.Get<WeaponClass>(0), chase.Get<WeaponSlot>(0), chase.Get<int>(1)));
            IEntitiesContainer entities = StaticType.Entities.Instance<IEntitiesContainer>();
            // Defaults before any change: the secondary slot defaults to weapon 1 and the primary
            // has none (-1).
            Assert.Equal((1, -1), (entities.GetDefaultWeaponInSlot(WeaponSlot.Secondary), entities.GetDefaultWeaponInSlot(WeaponSlot.Primary)));
            // The four-argument form (ID, type, slot, index 0) makes weapon 3 the primary default,
            // and the restart shows this choice was saved.
            Send(Message.WeaponChase, 3, ItemShopType.ItemPrimary, WeaponSlot.Primary, 0);
            Start(true);
            Assert.Equal(3, StaticType.Entities.Instance<IEntitiesContainer>().GetDefaultWeaponInSlot(WeaponSlot.Primary));
        }

        [Fact]
        public void ShopItemState()
        {
            Start();
            IShopEntity ak = Shop(2), m4 = Shop(3), svd = Shop(4);
            // Starting states: the entity with ID 2 is Priced, 3 is Available and 4 is Locked.
            Assert.Equal((ItemShopState.Priced, ItemShopState.Available, ItemShopState.Locked), (ak.State, m4.State, svd.State));
            // With experience raised to 4000, re-evaluating item 4 moves it to Priced and flags it
            // as new.
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience").Set(4000);
            svd.SetEntityStatus();
            Assert.Equal((ItemShopState.Priced, true), (svd.State, svd.IsNew));
            ak.Buy();
            m4.Sell();
            svd.Buy();
            // Worked total: buying item 2 costs 500 and selling item 3 returns 799, giving 1000000
            // - 500 + 799 = 1000299; the purchase of item 4 leaves the balance unchanged.
            Assert.Equal(1000000 - 500 + 799, Pro.Credits);
            Start(true);
            ak = Shop(2);
            svd = Shop(4);
            // After the restart item 2 reads Selected, item 3 is Priced again after its sale, and
            // item 4 stays Priced.
            Assert.Equal((ItemShopState.Selected, ItemShopState.Priced, ItemShopState.Priced), (ak.State, Shop(3).State, svd.State));
            ak.Sell();
            ak.Sell();
            // After the two sells item 2 is back to Priced and the balance has risen by 400 in
            // total from 1000299.
            Assert.Equal((ItemShopState.Priced, 1000299 + 400), (ak.State, Pro.Credits));
            // The buy check is inclusive at the 500 price: 499 credits refuse it and 500 allow it.
            Pro.Credits = 499;
            Assert.False(ak.IsBuyAvailable());
            Pro.Credits = 500;
            Assert.True(ak.IsBuyAvailable());
            // Unlock moves a Locked item to Priced.
            svd.State = ItemShopState.Locked;
            svd.Unlock();
            Assert.Equal(ItemShopState.Priced, svd.State);
        }

        [Fact]
        public void ShopOperations()
        {
            Start();
            SignIn();
            Listener heard = Listener.On(StaticType.UI);
            IItemShopController shop = StaticType.ItemShopController.Instance<IItemShopController>();
            // Right after sign-in the shop controller details item 2.
            Assert.Equal(2, shop.DetailedEntity.ID);
            // The last flag of ItemShopOperation decides whether the buy goes ahead: with false
            // item 2 stays Priced, with true it becomes Available and a SelectItem answer is sent.
            Send(Message.ItemShopOperation, true, Shop(2), ItemOperationType.Buy, false);
            Assert.Equal(ItemShopState.Priced, Shop(2).State);
            Send(Message.ItemShopOperation, true, Shop(2), ItemOperationType.Buy, true);
            Assert.Equal((ItemShopState.Available, MessageType.Answer), (Shop(2).State, heard.Parameters[heard.Heard.IndexOf(Message.SelectItem)].Get<MessageType>(0)));
            // A confirmed sell of item 3 is announced by EntitySell carrying its ID.
            Send(Message.ItemShopOperation, true, Shop(3), ItemOperationType.Sell, true);
            Assert.Equal(3, heard.Parameters[heard.Heard.IndexOf(Message.EntitySell)].Get<int>(0));
            // Weapon 1 is placed in the secondary slot first; Set then makes item 1 the detailed
            // entity and marks it Selected.
            Send(Message.WeaponChase, WeaponSlot.Secondary, 1);
            Send(Message.ItemShopOperation, true, Shop(1), ItemOperationType.Set, true);
            Assert.Equal((1, ItemShopState.Selected), (shop.DetailedEntity.ID, Shop(1).State));
            // The AddToStackNew sent with false is answered by one whose first bool is true,
            // carrying weapon 1 and its secondary type; the last such reply is the one checked.
            Send(Message.AddToStackNew, false);
            object[] added = heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.AddToStackNew && parameters.Get<bool>(0)).Last();
            Assert.Equal((1, ItemShopType.ItemSecondary), (added.Get<int>(0), added.Get<ItemShopType>(0)));
            Assert.DoesNotContain(Message.Warning, heard.Heard);
            // With experience raised to 4000, refreshing the shop stats produces a Warning whose
            // header is the "iComgratulates" key, and before this step no Warning had been heard.
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience").Set(4000);
            Send(Message.RefreshShopItemStats, MessageType.Answer);
            Assert.Equal("iComgratulates", heard.Parameters[heard.Heard.IndexOf(Message.Warning)].Get<WarningMsg>(0).Header);
        }

        /// <summary>
        /// Shop cards are named after their weapon, so Card + "AK47" is the AK47 card in the item
        /// list.
        /// </summary>
        private const string Card = "WindowShop(Clone)/Items/";

        /// <summary>The shop page opened after signing in, a card clicked.</summary>
        private static Listener OpenShop(string card = "AK47")
        {
            Start();
            SignIn();
            // The listener is attached after sign-in, so it records ShopInited and the card click
            // but none of the sign-in messages.
            Listener heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/Shop");
            Click(Card + card);
            return heard;
        }

        /// <summary>
        /// Keeps the visible names in the order given, so comparing with an array checks both which
        /// of them show and that the others don't.
        /// </summary>
        private static string[] Shown(params string[] names) => names.Where(name => Active("WindowShop(Clone)/" + name)).ToArray();

        [Fact]
        public void ShopWindow()
        {
            Listener heard = OpenShop();
            // Opening the shop sends six items, the same count as the shop catalogue in
            // EntityCatalogue.
            Assert.Equal(6, heard.Parameters[heard.Heard.IndexOf(Message.ShopInited)].Get<List<IItemShop>>(0).Count);
            string[] buttons = { "Buy", "Sell", "Set", "Unlock" };
            // The damage and scatter bars show AK47's stats as fill fractions, 0.3 and 0.4.
            Assert.Equal(("iAK47", 0.3f, 0.4f), (Text("WindowShop(Clone)/Title"), Get<Image>("WindowShop(Clone)/Damage").fillAmount, Get<Image>("WindowShop(Clone)/Scatter").fillAmount));
            Assert.NotNull(Host.Find("UIMain/WindowShop(Clone)/Model/AK47(Clone)"));
            // The buttons follow the item state: the priced AK47 offers Buy, the owned M4 offers
            // Sell and Set, and the locked SVD offers Unlock.
            Assert.Equal(new[] { "Buy" }, Shown(buttons));
            Click(Card + "M4");
            Assert.Equal(new[] { "Sell", "Set" }, Shown(buttons));
            Click(Card + "SVD");
            Assert.Equal(new[] { "Unlock" }, Shown(buttons));
            // With 499 credits, one below AK47's price of 500, no button shows at all.
            Cheat("credits 499");
            Click(Card + "AK47");
            Assert.Empty(Shown(buttons));
            // The 0.6-second wait keeps the next click on AK47 from counting as a double click
            // with the previous one, as ShopCardAndTabs shows.
            Cheat("credits 500");
            Play.Do("wait 0.6");
            Click(Card + "AK47");
            Assert.Equal(new[] { "Buy" }, Shown(buttons));
            // The Secondary tab shows DesertEagle alone among these cards, hiding the primary ones
            // and the Empty card.
            Click("WindowShop(Clone)/Secondary");
            Assert.Equal(new[] { "Items/DesertEagle" }, Shown("Items/AK47", "Items/DesertEagle", "Items/Empty", "Items/M4", "Items/SVD"));
            Click(Card + "DesertEagle");
            Assert.Equal(new[] { "Sell" }, Shown(buttons));
        }

        [Fact]
        public void ConfirmShopOperation()
        {
            Listener heard = OpenShop();
            // Buy opens a confirmation window titled with the "iBuySure" key; Cancel closes it and
            // nothing is bought.
            Click("WindowShop(Clone)/Buy");
            Assert.Equal(("iBuySure", true), (Text("WindowApplyOperation(Clone)/Title"), Active("WindowApplyOperation(Clone)")));
            Click("WindowApplyOperation(Clone)/Cancel");
            Assert.Equal((ItemShopState.Priced, false), (Shop(2).State, Active("WindowApplyOperation(Clone)")));
            Click("WindowShop(Clone)/Buy");
            // Apply completes the purchase: 1000000 - 500 = 999500 credits, and AK47 becomes
            // Available.
            Click("WindowApplyOperation(Clone)/Apply");
            Assert.Equal((ItemShopState.Available, 999500), (Shop(2).State, Pro.Credits));
            // Only Heard is cleared, so Heard and Parameters no longer line up by index; this test
            // reads only Heard afterwards.
            heard.Heard.Clear();
            Click("WindowShop(Clone)/Set");
            // Assert.Subset takes the superset first, so this checks that Set sent
            // ItemShopOperation, SelectItem and WeaponChase, and it leaves weapon 2 in the primary
            // slot.
            Assert.Subset(new HashSet<Message>(heard.Heard), new HashSet<Message> { Message.ItemShopOperation, Message.SelectItem, Message.WeaponChase });
            Assert.Equal(2, Pro.GetWeaponIdInSlot(WeaponSlot.Primary));
            // Two clicks in a row on SVD make a double click, which offers the unlock confirmation
            // directly; applying it moves SVD to Priced.
            Click(Card + "SVD");
            Click(Card + "SVD");
            Assert.Equal(("iUnlockSure", true), (Text("WindowApplyOperation(Clone)/Title"), Active("WindowApplyOperation(Clone)")));
            Click("WindowApplyOperation(Clone)/Apply");
            Assert.Equal(ItemShopState.Priced, Shop(4).State);
        }

        [Fact]
        public void ShopCardAndTabs()
        {
            Listener heard = OpenShop("M4");
            // The unsold knife and launcher, loaded before the M4, keep their places empty.
            Assert.Equal((0f, 560f), (Get<RectTransform>(Card + "AK47").anchoredPosition.x, Get<RectTransform>(Card + "M4").anchoredPosition.x));
            // The locked SVD card shows its level requirement "5" and its price, and its Buy
            // button can't be pressed.
            Assert.Equal(("5", "2000000 iui", false), (Text(Card + "SVD/Locked/Level"), Text(Card + "SVD/Price"), Get<Button>(Card + "SVD/Buy").interactable));
            // AK47's card shows its price with the "iui" suffix, while the owned M4 shows the
            // "iSelect" label in place of a price.
            Assert.Equal(("500 iui", true, "iSelect"), (Text(Card + "AK47/Price"), Get<Button>(Card + "AK47/Buy").interactable, Text(Card + "M4/Price")));
            // Only the opened card, M4, carries the border.
            Assert.True(Active(Card + "M4/Border") && !Active(Card + "AK47/Border"));
            // The card's own Buy button goes through the same confirmation window as the shop's
            // Buy, and applying it marks the card Bought.
            Click(Card + "AK47/Buy");
            Assert.Equal("iBuySure", Text("WindowApplyOperation(Clone)/Title"));
            Click("WindowApplyOperation(Clone)/Apply");
            Assert.True(Active(Card + "AK47/Bought"));
            // The 0.6-second wait separates the next click from earlier ones, so that click
            // doesn't count as a double click and the one after it does.
            Play.Do("wait 0.6");
            Click(Card + "AK47");
            Assert.DoesNotContain(Message.ItemDoubleClick, heard.Heard);
            Click(Card + "AK47");
            Assert.Contains(Message.ItemDoubleClick, heard.Heard);
            Click("WindowShop(Clone)/Secondary");
            // The active tab is tinted yellow and the inactive one blue; switching tabs also sends
            // TabShopSelect with the new type.
            Assert.Equal((Color.yellow, Color.blue), (Get<Image>("WindowShop(Clone)/Secondary").color, Get<Image>("WindowShop(Clone)/Primary").color));
            Assert.Equal(ItemShopType.ItemSecondary, heard.Parameters[heard.Heard.LastIndexOf(Message.TabShopSelect)].Get<ItemShopType>(0));
            // After a SelectItem request naming a primary item, the Primary tab button can be
            // pressed and the Secondary one can't.
            Send(Message.SelectItem, MessageType.Request, ItemShopType.ItemPrimary, 0, true, Shop(2));
            Assert.Equal((true, false), (Get<Button>("WindowShop(Clone)/Primary").interactable, Get<Button>("WindowShop(Clone)/Secondary").interactable));
        }

        /// <summary>
        /// The first selector created in the guns window; WeaponSlotPicker renames the one it
        /// builds by hand to "Second" so the two paths differ.
        /// </summary>
        private const string Slot = "WindowGuns(Clone)/Slots/ItemWindowSelectItem(Clone)";

        /// <summary>
        /// Looked up again on each read, like Pro, so it follows the Battle object across restarts.
        /// </summary>
        private static StackController Stack => Host.Find("Battle").GetComponent<StackController>();

        /// <summary>
        /// The stack's weapon IDs joined in order with -1 for an empty slot, for example "2,-1" for
        /// two slots with weapon 2 in the first.
        /// </summary>
        private static string Slots() => string.Join(",", Stack.StackBase.Select(item => item.WeaponID));

        [Fact]
        public void WeaponSlotPicker()
        {
            Start();
            // Slots is set before sign-in; the stack then lists two entries, "2,-1".
            Pro.Slots = 2;
            SignIn();
            Listener heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/Equipment");
            Assert.Equal(("iAK47", "0", "2,-1"), (Text(Slot + "/Title"), Text(Slot + "/Index"), Slots()));
            // A second selector at index 1 is created under the same Slots parent; Host.Frame lets
            // it set itself up before its Lock child is checked.
            Component second = (Component)UIItemType.ItemWindowSelectItem.Create(Host.Find("UIMain/WindowGuns(Clone)/Slots").transform, 1, ItemShopType.ItemPrimary, WeaponSlot.Primary, true, true, true);
            second.name = "Second";
            Host.Frame();
            Assert.False(Active("WindowGuns(Clone)/Slots/Second/Lock"));
            // Clicking the first slot sends a SelectItem request for the primary type at index 0
            // with weapon 2; the first SelectItem of type Request is taken, because answers to it
            // are also heard.
            Click(Slot);
            object[] request = heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.SelectItem).First(parameters => parameters.Get<MessageType>(0) == MessageType.Request);
            Assert.Equal((MessageType.Request, ItemShopType.ItemPrimary, 0, true, 2), (request.Get<MessageType>(0), request.Get<ItemShopType>(0), request.Get<int>(0), request.Get<bool>(0), request.Get<IShopEntity>(0).ID));
            Assert.True(Active(Slot + "/Border"));
            Click("WindowGuns(Clone)/Shop");
            Click(Card + "M4");
            heard.Heard.Clear();
            // Set from the shop puts M4 (3) in the first slot and in the profile, and sends
            // DeselectSlot.
            Click("WindowShop(Clone)/Set");
            Assert.Equal(("iM4", "3,-1", 3), (Text(Slot + "/Title"), Slots(), Pro.GetWeaponIdInSlot(WeaponSlot.Primary)));
            Assert.Contains(Message.DeselectSlot, heard.Heard);
            // After DeselectSlot and ItemChange the hand-built selector shows its lock and no
            // longer takes clicks; activeSelf reads the Lock object's own flag whatever its
            // parents' state.
            Send(Message.DeselectSlot, 0);
            Send(Message.ItemChange);
            Assert.Equal((true, false), (Host.Find("UIMain/WindowGuns(Clone)/Slots/Second/Lock").activeSelf, second.GetComponent<Button>().interactable));
        }

        [Fact]
        public void LoadoutStack()
        {
            Start();
            // With three slots the stack starts as "2,-1,-1".
            Pro.Slots = 3;
            Listener heard = Listener.On(StaticType.UI);
            Assert.Equal("2,-1,-1", Slots());
            // The fourth argument is the stack index, so weapon 3 lands at index 2 and gives
            // "2,-1,3".
            Send(Message.WeaponChase, 3, ItemShopType.ItemPrimary, WeaponSlot.Primary, 2);
            Assert.Equal("2,-1,3", Slots());
            // With true, each weapon goes to the first empty index: 1 fills index 1, and 3,
            // already in the stack, doesn't add a copy, leaving "2,1,3".
            Send(Message.AddToStackNew, true, 1, ItemShopType.ItemPrimary);
            Send(Message.AddToStackNew, true, 3, ItemShopType.ItemPrimary);
            Assert.Equal("2,1,3", Slots());
            // The first StackChange reports the Primary slot with the ints 1 and 1, for weapon 1
            // placed at index 1.
            object[] change = heard.Parameters[heard.Heard.IndexOf(Message.StackChange)];
            Assert.Equal((WeaponSlot.Primary, 1, 1), (change.Get<WeaponSlot>(0), change.Get<int>(0), change.Get<int>(1)));
            // Selling weapon 1 takes it out of the saved stack, so after the restart index 1 is
            // empty again: "2,-1,3".
            Send(Message.EntitySell, 1);
            Start(true);
            // Slots is set again after the restart before the stack is read.
            Pro.Slots = 3;
            Assert.Equal("2,-1,3", Slots());
            // Placing weapon 2 at index 2 moves it there: its old index 0 empties and weapon 3 is
            // pushed out, giving "-1,-1,2".
            Send(Message.WeaponChase, 2, ItemShopType.ItemPrimary, WeaponSlot.Primary, 2);
            Assert.Equal("-1,-1,2", Slots());
            // Weapons 4 and 3 fill the empty indices 0 and 1; adding 1 to the now full stack gives
            // "1,3,2", replacing 4.
            Send(Message.AddToStackNew, true, 4, ItemShopType.ItemPrimary);
            Send(Message.AddToStackNew, true, 3, ItemShopType.ItemPrimary);
            Send(Message.AddToStackNew, true, 1, ItemShopType.ItemPrimary);
            Assert.Equal("1,3,2", Slots());
            // After LevelLoaded, SetWeapon 2 and then WeaponDropped each announce
            // StackWeaponTaken, reporting weapon 2 and then weapon 3.
            Stack.Reaction(Message.LevelLoaded);
            Listener taken = Listener.On(StaticType.UI);
            Send(Message.SetWeapon, 2);
            Send(Message.WeaponDropped);
            Assert.Equal(new[] { 2, 3 }, taken.Parameters.Where((parameters, i) => taken.Heard[i] == Message.StackWeaponTaken).Select(parameters => parameters.Get<int>(0)));
        }

        [Fact]
        public void BattleStack()
        {
            Start();
            Pro.Slots = 3;
            // Putting weapon 4 at index 2 makes the stack "2,-1,4" before the battle, as the
            // restart at the end confirms.
            Send(Message.WeaponChase, 4, ItemShopType.ItemPrimary, WeaponSlot.Primary, 2);
            Listener heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/ToBattle");
            Play.Do("wait 1");
            // Entering battle announces weapon 2 as taken, with a battle stack of one item.
            object[] taken = heard.Parameters[heard.Heard.IndexOf(Message.StackWeaponTaken)];
            Assert.Equal((2, 1), (taken.Get<int>(0), taken.Get<List<StackItem>>(0).Count));
            // The window builds its items from the battle stack, which stops at the first empty slot.
            Assert.Equal((1, "AK47", "1", true), (Host.Find("UIMain/WindowBattleStack(Clone)/Stack").transform.childCount, Get<Image>("WindowBattleStack(Clone)/Stack/ItemStackElement(Clone)/Icon").sprite.name, Text("WindowBattleStack(Clone)/Stack/ItemStackElement(Clone)/Number"), Get<Toggle>("WindowBattleStack(Clone)/Stack/ItemStackElement(Clone)").isOn));
            // SetStackElements with false is answered by a message whose first bool is true,
            // carrying all three entries including the empty -1.
            Send(Message.SetStackElements, false);
            Assert.Equal(new[] { 2, -1, 4 }, heard.Parameters.Last(parameters => parameters.Get<bool>(0) && parameters.Get<List<int>>(0) != null).Get<List<int>>(0));
            // The last child of the slots window shows SVD, the weapon at index 2.
            Transform slots = Host.Find("UIMain/WindowSlots(Clone)/Slots").transform;
            Assert.Equal("iSVD", slots.GetChild(slots.childCount - 1).Find("Title").GetComponent<Text>().text);
            // DeselectSlot 0 empties index 0 in this run ("-1,-1,4"), but the restart shows
            // "2,-1,4", so this change is not saved.
            Send(Message.DeselectSlot, 0);
            Assert.Equal("-1,-1,4", Slots());
            Start(true);
            Pro.Slots = 3;
            Assert.Equal("2,-1,4", Slots());
        }

        [Fact]
        public void BattleMusicAfterTheMapLoads()
        {
            Start();
            Click("PanelMain(Clone)/ToBattle");
            // After three seconds the battle map has loaded and the music has switched; the test
            // checks the end state, not how the volumes change on the way.
            Play.Do("wait 3");
            AudioSource menu = Host.Find("Music/Menu").GetComponent<AudioSource>(), battle = Host.Find("Music/Battle").GetComponent<AudioSource>();
            Assert.Equal((0f, true, 1f), (menu.volume, battle.isPlaying, battle.volume));
        }

        /// <summary>The player gone to battle from the base page.</summary>
        private static IUnitController Battle()
        {
            Start();
            Click("PanelMain(Clone)/ToBattle");
            Play.Do("wait 1");
            // Current is the unit the game manager controls, read after a one-second wait for the
            // battle to start.
            return StaticType.GameManager.Instance<IGameManager>().Current;
        }

        private static InventoryItem Item(ItemShopType type, int weight)
        {
            // A bare item on its own GameObject with only its type and weight set, enough for the
            // inventory's slot checks.
            InventoryItem item = new GameObject("Item").AddComponent<InventoryItem>();
            item.ItemType = type;
            item.Weight = weight;
            return item;
        }

        [Fact]
        public void InventoryOfTheUnit()
        {
            Inventory inventory = Battle().Transform.GetComponent<Inventory>();
            Listener heard = Listener.On(StaticType.UI);
            InventoryItem rifle = Item(ItemShopType.ItemPrimary, 10), second = Item(ItemShopType.ItemPrimary, 10);
            // A primary slot holds one item: the same rifle again, or a second primary, is refused
            // while the replace flag is false.
            Assert.True(inventory.TrySetItem(rifle, false));
            Assert.False(inventory.TrySetItem(rifle, false));
            Assert.False(inventory.TrySetItem(second, false));
            Listener dropped = new Listener();
            // Replacing with the flag true drops the old rifle, which sends ItemDropped to its own
            // subscribers.
            rifle.AddSubscriber(dropped);
            Assert.True(inventory.TrySetItem(second, true));
            Assert.Equal(new[] { Message.ItemDropped }, dropped.Heard);
            // Secondary items follow the same rule, and a helmet of weight 20 is refused with this
            // loadout.
            Assert.True(inventory.TrySetItem(Item(ItemShopType.ItemSecondary, 5), false));
            Assert.False(inventory.TrySetItem(Item(ItemShopType.ItemSecondary, 5), false));
            Assert.False(inventory.TrySetItem(Item(ItemShopType.ItemHelmet, 20), false));
            // Change swaps in a primary of weight 20 and reports success.
            Assert.True(inventory.Change(Item(ItemShopType.ItemPrimary, 20)));
            // Worked example: consumable 5 holds 30; taking 10 returns 20 left, taking 25 from
            // those 20 returns -5, and the item is then gone from the inventory.
            inventory.TrySetItem(new Consumable(5, 30), false);
            Assert.Equal(20, inventory.GetConsumable(5, 10));
            Assert.Equal(-5, inventory.GetConsumable(5, 25));
            Assert.Null(inventory.GetItem(ItemShopType.ItemConsumable, 5));
            // Pressing the inventory button asks the UI for the Inventory page through
            // RequestPage.
            inventory.Reaction(Message.Button, ButtonKey.Inventory, ButtonMode.Down);
            Assert.Equal(Page.Inventory, heard.Parameters[heard.Heard.IndexOf(Message.RequestPage)].Get<Page>(0));
        }

        [Fact]
        public void DroppedItemHover()
        {
            Battle();
            Listener heard = Listener.On(StaticType.UI);
            Camera camera = Camera.main;
            GameObject item = new GameObject("Crate");
            item.AddComponent<BoxCollider>();
            item.AddComponent<InteractiveItemController>();
            // The crate is placed three units in front of the main camera, so a click in the
            // middle of the view hits its collider.
            item.transform.position = camera.transform.position + camera.transform.forward * 3;
            // While ViewInteractiveUse is off, clicking the crate shows nothing; once it is on,
            // ShowDropedItem carries the crate's transform.
            Play.Do("click Crate");
            Assert.DoesNotContain(Message.ShowDropedItem, heard.Heard);
            Send(Message.ViewInteractiveUse, true);
            Play.Do("click Crate");
            Assert.Equal(item.transform, heard.Parameters[heard.Heard.IndexOf(Message.ShowDropedItem)].Get<Transform>(0));
        }

        [Fact]
        public void EquipmentGunsHeroesLock()
        {
            Start();
            SignIn();
            // After sign-in the hero window lists both units in catalogue order.
            Assert.Equal(new[] { "iSoldier", "iSniper" }, Host.Find("UIMain/WindowHero(Clone)/Units").GetComponentsInChildren<ItemUnit>().Select(unit => unit.transform.Find("Title").GetComponent<Text>().text));
            Click("PanelMain(Clone)/Equipment");
            // Returning to the base page rebuilds the hero list without doubling it: there are
            // still two entries.
            Send(Message.SetPage, Page.Base);
            Play.Do("wait 0.1");
            Assert.Equal(2, Host.Find("UIMain/WindowHero(Clone)/Units").GetComponentsInChildren<ItemUnit>().Length);
            // The second unit, suffixed "#1", is locked: clicking it opens the lock window with
            // its unlock price and shows its info.
            Click("WindowHero(Clone)/Units/ItemUnit(Clone)#1");
            Assert.Equal((true, "Unlock for 250 points", "iSniper"), (Active("WindowLock(Clone)"), Text("WindowLock(Clone)/Label"), Text("WindowUnitInfo(Clone)/Title")));
            Click("PanelMain(Clone)/Equipment");
            // The guns window has one weapon selector for the default single slot, and the
            // equipment window has rows for head and body.
            Assert.Single(Host.Find("UIMain/WindowGuns(Clone)/Slots").GetComponentsInChildren<ItemSelector>());
            Assert.Equal(new[] { "head", "body" }, Host.Find("UIMain/WindowEquipment(Clone)/Slots").GetComponentsInChildren<ItemCustomizationSlot>().Select(row => row.transform.Find("Item").GetComponent<Text>().text));
            Assert.Single(Host.Find("Battle").GetComponent<SetsContainer>().Sets);
            // The ten-second wait comes before the restart, which then reports unit 1, the hero
            // clicked above.
            Play.Do("wait 10");
            Start(true);
            Assert.Equal(1, Pro.UnitID);
        }

        /// <summary>
        /// Each setting row as "Key Value", for example "iHP 100".
        /// </summary>
        private static string[] Rows(string root) => Host.Find("UIMain/" + root).GetComponentsInChildren<ItemSetting>().Select(row => row.transform.Find("Key").GetComponent<Text>().text + " " + row.transform.Find("Value").GetComponent<Text>().text).ToArray();

        [Fact]
        public void UnitInfo()
        {
            Start();
            SignIn();
            // The unit info lists HP and three armour sides; its fourth row sits at y -90.
            Assert.Equal(new[] { "iHP 100", "iFront iBig", "iSide iMedium", "iRear iSmall" }, Rows("WindowUnitInfo(Clone)/Settings"));
            Assert.Equal(-90, Host.Find("UIMain/WindowUnitInfo(Clone)/Settings").transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition.y);
            // A second copy of the unit info window, pointed at the weapon save key, shows weapon
            // data; after HeroChase 1 it shows SVD with damage, cage and scatter.
            GameObject weapon = Prefabs.Spawn("UI/Shooter/Parts/Base/WindowUnitInfo", Host.Find("UIMain").transform);
            weapon.name = "WeaponInfo";
            Prefabs.Set(weapon.GetComponent<WindowUnitInfo>(), "key", SaveKey.Weapon);
            Host.Frame();
            Send(Message.HeroChase, 1);
            Assert.Equal("iSVD", Text("WeaponInfo/Title"));
            Assert.Equal(new[] { "iDamage 0.9", "iCage 10", "iScatter 0.05" }, Rows("WeaponInfo/Settings"));
            // Two toggles in a group form a variant picker for the secondary slot; each toggle's
            // change calls its reactor's Select, and the container is filled from JSON naming
            // slot, save key and message.
            var toggles = new GameObject("Variants");
            toggles.AddComponent<ToggleGroup>();
            for (int i = 0; i < 2; i++)
            {
                var variant = new GameObject("V" + i);
                variant.transform.SetParent(toggles.transform);
                Toggle toggle = variant.AddComponent<Toggle>();
                ToggleReactor reactor = variant.AddComponent<ToggleReactor>();
                toggle.onValueChanged.AddListener(on => reactor.Select());
            }
            Prefabs.Fill(toggles.AddComponent<WeaponToggleContainer>(), "{\"slot\": \"Secondary\", \"saveKey\": \"Weapon\", \"message\": \"WeaponChase\"}");
            Host.Frame();
            Listener heard = Listener.On(StaticType.UI);
            // Trace of the expected WeaponChase values 0,1,1,0,1: hero 1 starts at 0, picking V1
            // sends 1, hero 0 sends 1, picking V0 sends 0, and back on hero 1 the earlier choice 1
            // comes back.
            foreach (string step in new[] { "1", "V1", "0", "V0", "1" })
            {
                if (step.StartsWith("V"))
                {
                    Assert.Equal("", Play.Do("click Variants/" + step));
                }
                else
                {
                    Send(Message.HeroChase, int.Parse(step));
                    Play.Do("wait 0.1");
                }
            }
            Assert.Equal(new[] { 0, 1, 1, 0, 1 }, heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.WeaponChase && parameters.Length == 2).Select(parameters => parameters.Get<int>(0)));
        }

        [Fact]
        public void BattleStatistics()
        {
            IUnitController player = Battle();
            // DistanceCalculator on the player provides the distance statistic for the walk below.
            player.Transform.gameObject.AddComponent<DistanceCalculator>();
            Statistics statistics = Host.Find("Battle").GetComponent<Statistics>();
            Listener heard = new Listener();
            statistics.AddSubscriber(heard);
            // Statistics are gathered in the Game phase; after a switch to WaitingForStart the
            // result list comes back empty.
            statistics.Reaction(Message.GamePhase, (int)GamePhase.Game);
            // Eight shots and 4 + 2 hits give accuracy 6 / 8 = 75%.
            statistics.Reaction(Message.StatisticUpdate, StatisticParameter.Shots, 8f, false);
            statistics.Reaction(Message.StatisticUpdate, StatisticParameter.Hits, 4f, true);
            statistics.Reaction(Message.StatisticUpdate, StatisticParameter.Hits, 2f, true);
            // Two seconds of forward movement give a time of about 2 and a distance between 8 and
            // 9.
            Play.Do("axis Vertical 1");
            Play.Do("wait 2");
            Play.Do("axis Vertical 0");
            statistics.Reaction(Message.Result, true, BattleResult.Victory, ResultContext.CalculatedResult);
            Dictionary<StatisticParameter, float> result = heard.Parameters.Last().Get<List<StatisticItem>>(0).ToDictionary(item => item.Parameter, item => item.Value);
            Assert.Equal((75f, 1f, 1f), (result[StatisticParameter.Accuracy], result[StatisticParameter.Battles], result[StatisticParameter.Victories]));
            Assert.InRange(result[StatisticParameter.Time], 1.9f, 2.2f);
            Assert.InRange(result[StatisticParameter.Distance], 8f, 9f);
            statistics.Reaction(Message.GamePhase, (int)GamePhase.WaitingForStart);
            statistics.Reaction(Message.Result, false, BattleResult.Defeat, ResultContext.CalculatedResult);
            Assert.Empty(heard.Parameters.Last().Get<List<StatisticItem>>(0));
        }

        [Fact]
        public void BattleAwards()
        {
            Battle();
            Statistics statistics = Host.Find("Battle").GetComponent<Statistics>();
            Listener heard = Listener.On(StaticType.UI);
            // Three frags are counted, yet a defeat leaves credits and experience at 1000000.
            statistics.Reaction(Message.StatisticUpdate, StatisticParameter.Frags, 3f, false);
            statistics.Reaction(Message.Result, false, BattleResult.Defeat, ResultContext.CalculatedResult);
            Assert.Equal((1000000, 1000000), (Pro.Credits, Pro.Expa));
            // The expected sums split as 300 + 500 credits and 30 + 50 experience, the 800 and 80
            // also shown in the result rows.
            statistics.Reaction(Message.Result, true, BattleResult.Victory, ResultContext.CalculatedResult);
            Assert.Equal((1000000 + 300 + 500, 1000000 + 30 + 50), (Pro.Credits, Pro.Expa));
            List<StatisticItem> rows = heard.Parameters[heard.Heard.LastIndexOf(Message.Result)].Get<List<StatisticItem>>(0);
            Assert.Equal((80f, 800f), (rows.Single(row => row.Parameter == StatisticParameter.Experience).Value, rows.Single(row => row.Parameter == StatisticParameter.Credits).Value));
        }

        [Fact]
        public void FragRank()
        {
            Battle();
            BattleRankSystem rank = Host.Find("Battle").GetComponent<BattleRankSystem>();
            Listener heard = Listener.On(StaticType.UI);
            // Trace: frag 1 sends FragUp 1 and RankUp; frag 2 sends FragUp 1; frag 3 sends FragUp
            // 2 and a RankUp of (2, 3), level 2 with three frags to fill.
            for (int i = 0; i < 3; i++)
            {
                rank.Reaction(Message.StatisticUpdate, StatisticParameter.Frags);
            }
            Assert.Equal(new[] { Message.FragUp, Message.RankUp, Message.FragUp, Message.FragUp, Message.RankUp }, heard.Heard);
            Assert.Equal(new[] { 1, 1, 2 }, heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.FragUp).Select(parameters => parameters.Get<int>(0)));
            Assert.Equal((2, 3), (heard.Parameters[4].Get<int>(0), heard.Parameters[4].Get<int>(1)));
            Transform frags = Host.Find("UIMain/WindowBattleRankSystem(Clone)/Frags").transform;
            // Host.Frame lets the rank window rebuild with three frag toggles for level 2.
            Host.Frame();
            Assert.Equal(("iLevel 2", 3), (Text("WindowBattleRankSystem(Clone)/Level"), frags.childCount));
            rank.Reaction(Message.StatisticUpdate, StatisticParameter.Frags);
            // The fourth frag switches on the first of the three toggles.
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => frags.GetChild(i).GetComponent<Toggle>().isOn));
            // The 6th frag fills the last level, which has no rank after it; later frags are ignored.
            int count = heard.Heard.Count;
            for (int i = 0; i < 3; i++)
            {
                rank.Reaction(Message.StatisticUpdate, StatisticParameter.Frags);
            }
            Assert.Equal(new[] { Message.FragUp, Message.FragUp }, heard.Heard.Skip(count));
            Assert.Equal(("iLevel 2", 3), (Text("WindowBattleRankSystem(Clone)/Level"), Enumerable.Range(0, 3).Count(i => frags.GetChild(i).GetComponent<Toggle>().isOn)));
            // LevelLoaded resets the ranks, so the next frag raises a RankUp of (1, 2) again.
            rank.Reaction(Message.LevelLoaded);
            rank.Reaction(Message.StatisticUpdate, StatisticParameter.Frags);
            Assert.Equal((1, 2), (heard.Parameters.Last().Get<int>(0), heard.Parameters.Last().Get<int>(1)));
        }

        /// <summary>
        /// The room a battle is played in, told of only as the rules ask of it (the room itself is
        /// not rebuilt): the master flag and the messages sent to it.
        /// </summary>
        private class Room : MonoBehaviour, IConnector
        {
            /// <summary>
            /// Read through IsMaster; Open sets it before the room is registered.
            /// </summary>
            public bool Master = true;
            public readonly List<Message> Heard = new List<Message>();
            public int MaxPlayersCount => 10;
            public int PlayersCount => 3;
            public bool IsMaster => Master;
            public GameObject SpawnWithTeam(bool bot, string weaponId = null) => null;
            public void CheckOnStart() { }
            public bool IsEmpty => false;
            public StaticType StaticType => StaticType.Connector;
            /// <summary>
            /// Registers the room as the Connector static instance, so code that asks for the
            /// connector gets this room.
            /// </summary>
            public void SaveInstance() => StaticContainer.Set(StaticType, this);
            public void DeleteInstance() { }
            public string Description { get; set; }
            public List<ISubscriber> Subscribers { get; } = new List<ISubscriber>();
            public void AddSubscriber(ISubscriber subscriber) { }
            public void RemoveSubscriber(ISubscriber subscriber) { }
            public void Event(Message message, params object[] parameters) { }
            /// <summary>
            /// Reaction is the one member that records anything; Event and the subscriber methods
            /// do nothing, so messages sent to the room appear in Heard.
            /// </summary>
            public void Reaction(Message message, params object[] parameters) => Heard.Add(message);

            /// <summary>
            /// PhaseClock opens the room as master and sees the phase clock run on its own; the
            /// other tests open it as non-master and drive phases with raised events.
            /// </summary>
            public static Room Open(bool master)
            {
                Room room = new GameObject("Room").AddComponent<Room>();
                room.Master = master;
                room.SaveInstance();
                return room;
            }
        }

        /// <summary>
        /// The team goes into the SingleSync's "team" field; death and exit events refer to players
        /// by that component's view ID.
        /// </summary>
        private static INetPlayer NetPlayer(string name, int team)
        {
            GameObject player = new GameObject(name);
            Prefabs.Set(player.AddComponent<SingleSync>(), "team", team);
            return player.AddComponent<SimpleNetPlayer>();
        }

        /// <summary>
        /// Raises the event to all through the registered dispatcher; the tests feed players,
        /// deaths, phases and timers to the match rules this way.
        /// </summary>
        private static void Raise(NetEvent netEvent, params object[] parameters) => StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(netEvent, parameters);

        /// <summary>
        /// The first string parameter of each message of the given type, in the order heard.
        /// </summary>
        private static string[] Said(Listener heard, Message message) => heard.Parameters.Where((parameters, i) => heard.Heard[i] == message).Select(parameters => parameters.Get<string>(0)).ToArray();

        /// <summary>
        /// Each kill-feed line as performer text followed by victim text, in child order.
        /// </summary>
        private static string[] Chat() => Host.Find("UIMain/PanelBattle(Clone)/Chat").GetComponentsInChildren<ItemBattleChat>().Select(line => line.transform.Find("Performer").GetComponent<Text>().text + line.transform.Find("Victim").GetComponent<Text>().text).ToArray();

        [Fact]
        public void MatchRules()
        {
            Battle();
            Room room = Room.Open(false);
            Listener heard = Listener.On(StaticType.UI);
            INetPlayer ann = NetPlayer("Ann", 0), bob = NetPlayer("Bob", 1);
            // Ann joining, Bob killed with Ann as performer and Ann leaving each produce a battle
            // message whose third parameter is the text key; all three lines reach the chat.
            Raise(NetEvent.PlayerInstatiated, ann);
            Raise(NetEvent.PlayerDead, bob.Sync.ViewID, ann.Sync.ViewID);
            Raise(NetEvent.PlayerExit, ann.Sync.ViewID);
            Assert.Equal(new[] { "label_connected", "label_kill", "label_disconnected" }, heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.BattleMessageRequest).Select(parameters => parameters.Get<string>(2)));
            Assert.Equal(3, Chat().Length);
            // The Game phase shows its announcement and keeps the result window hidden.
            Raise(NetEvent.GamePhase, (int)GamePhase.Game);
            Assert.Equal(("label_Game", false), (Get<TMPro.TextMeshProUGUI>("WindowAnnoncement(Clone)/Label").text, Active("WindowResult(Clone)")));
            // A timer of 42 seconds shows as "00:42" in both the HUD timer and the info time.
            Raise(NetEvent.Timer, 42);
            Assert.Equal(("00:42", "00:42"), (Get<TMPro.TextMeshProUGUI>("PanelBattle(Clone)/Timer").text, Get<TMPro.TextMeshProUGUI>("PanelBattle(Clone)/Info/Time").text));
            // The Result phase opens the result window without the Respawn button.
            Raise(NetEvent.GamePhase, (int)GamePhase.Result);
            Assert.Equal((true, false), (Active("WindowResult(Clone)"), Active("WindowResult(Clone)/Respawn")));
            // The room is told to Disconnect between 59 and 60.1 seconds after the Result phase
            // began.
            Play.Do("wait 59");
            Assert.DoesNotContain(Message.Disconnect, room.Heard);
            Play.Do("wait 1.1");
            Assert.Contains(Message.Disconnect, room.Heard);
        }

        [Fact]
        public void PhaseClock()
        {
            Start();
            Room.Open(true);
            Listener heard = Listener.On(StaticType.UI);
            // With one player no announcement is made; the second player starts the waiting phase.
            Raise(NetEvent.PlayerInstatiated, NetPlayer("Ann", 0));
            Assert.Empty(Said(heard, Message.Annoncement));
            Raise(NetEvent.PlayerInstatiated, NetPlayer("Bob", 1));
            // Within 59 seconds the waiting phase is announced; 63 seconds later the Game and
            // Result phases have followed.
            Play.Do("wait 59");
            Assert.Equal(new[] { "label_WaitingForStart" }, Said(heard, Message.Annoncement));
            Play.Do("wait 63");
            Assert.Equal(new[] { "label_WaitingForStart", "label_Game", "label_Result" }, Said(heard, Message.Annoncement));
            // Worked timer values: 120 ticks, 59 down to 0 for the waiting phase and again for the
            // game phase, so times[0]=59, times[1]=58, times[59]=0, times[60]=59 and times[119]=0.
            int[] times = heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.Timer).Select(parameters => parameters.Get<int>(0)).ToArray();
            Assert.Equal(120, times.Length);
            Assert.Equal(new[] { 59, 58, 0, 59, 0 }, new[] { times[0], times[1], times[59], times[60], times[119] });
        }

        [Fact]
        public void TeamDeathmatchAndScoreboard()
        {
            Battle();
            Room.Open(false);
            var rules = new TeamDeathmatchProcessor();
            rules.Start();
            INetPlayer ann = NetPlayer("Ann", 0), bob = NetPlayer("Bob", 1), cid = NetPlayer("Cid", 1);
            foreach (INetPlayer player in new[] { ann, bob, cid })
            {
                Raise(NetEvent.PlayerInstatiated, player);
            }
            // Players are sorted by their SingleSync team: Ann into team 0, Bob and Cid into team
            // 1.
            Assert.Equal((1, 2), (rules.Teams[0].Players.Count, rules.Teams[1].Players.Count));
            // Blue 1 and red 2: Ann's kill scores for team 0, while Bob's kill of his teammate Cid
            // and Cid's kill of Ann both score for team 1.
            Raise(NetEvent.PlayerDead, bob.Sync.ViewID, ann.Sync.ViewID);
            Raise(NetEvent.PlayerDead, cid.Sync.ViewID, bob.Sync.ViewID);
            Raise(NetEvent.PlayerDead, ann.Sync.ViewID, cid.Sync.ViewID);
            // A death with no performer (view id -1) scores nothing.
            Raise(NetEvent.PlayerDead, bob.Sync.ViewID, -1);
            Assert.Equal(("1", "2"), (Get<TMPro.TextMeshProUGUI>("PanelBattle(Clone)/Info/Blue").text, Get<TMPro.TextMeshProUGUI>("PanelBattle(Clone)/Info/Red").text));
            // The rules are ended by hand before the team controller check.
            rules.OnDestroy();
            GameObject squad = new GameObject("Squad");
            CyreLor.WEAPONS.ShellBehavior member = new GameObject("Member").AddComponent<CyreLor.WEAPONS.ShellBehavior>();
            member.transform.SetParent(squad.transform);
            // SetTeam on the parent passes team 1 to the ShellBehavior child.
            squad.AddComponent<TeamController>().SetTeam(1);
            Assert.Equal(1, member.Team);
        }

        [Fact]
        public void GameModes()
        {
            Start();
            GameModeContainer modes = Host.Find("Battle").GetComponent<GameModeContainer>();
            Click("PanelMain(Clone)/Mode");
            Click("WindowMode(Clone)/Deathmatch");
            // Choosing Deathmatch sets 8 players and 5 respawns and starts a battle within a
            // second; TeamDeathmatch keeps its own 10 players.
            Assert.Equal((GameMode.Deathmatch, 8, 5), (modes.CurrentGameParameters.Mode, modes.CurrentGameParameters.Players, modes.CurrentGameParameters.Respawns));
            Play.Do("wait 1");
            Assert.NotNull(StaticType.GameManager.Instance<IGameManager>().Current);
            Assert.Equal(10, modes.GetGameModeParameters(GameMode.TeamDeathmatch).Players);
        }

        [Fact]
        public void MapsCatalogue()
        {
            Start();
            CyreLor.Scenes scenes = Host.Find("Battle").GetComponent<CyreLor.Scenes>();
            // Maps listed by path in catalogue order; there is one battle map, "main", and one
            // hangar map.
            Assert.Equal(new[] { "main", "menu" }, scenes.Maps.Select(map => map.Path));
            IMapEntity battle = scenes.GetMapsByType(MapType.Battle).Single();
            Assert.Equal(("iMain", "iMoscow", "main"), (battle.Name, battle.Location, battle.PictureSprite.name));
            Assert.Equal("iBerlin", scenes.GetMapsByType(MapType.Hangar).Single().Location);
        }

        [Fact]
        public void LoadALevel()
        {
            Start();
            Listener heard = Listener.On(StaticType.UI);
            // The scene manager over bundles takes any name; the bundle has no such scene.
            Send(Message.LoadLevelRequest, "nowhere");
            // An unknown name still reports progress 0.85 and 0.95 but sends no ToBattle.
            Assert.Equal(new[] { 0.85f, 0.95f }, heard.Parameters.Where((parameters, i) => heard.Heard[i] == Message.LevelLoading).Select(parameters => parameters.Get<float>(0)));
            Assert.DoesNotContain(Message.ToBattle, heard.Heard);
            // Both lists are cleared together so their indices still match for the LevelLoaded
            // lookup below.
            heard.Heard.Clear();
            heard.Parameters.Clear();
            // A request of true loads the battle map, reporting two progress steps and then
            // LevelLoaded with "main".
            Send(Message.LoadLevelRequest, true);
            Play.Do("wait 0.1");
            Assert.Equal(new[] { Message.LevelLoading, Message.LevelLoading, Message.LevelLoaded }, heard.Heard.Where(message => message == Message.LevelLoading || message == Message.LevelLoaded));
            Assert.Equal("main", heard.Parameters[heard.Heard.IndexOf(Message.LevelLoaded)].Get<string>(0));
        }

        [Fact]
        public void LevelLoadedAndSceneCheats()
        {
            Start();
            // The first scene, the menu, was reported loaded too.
            Assert.Equal("menu", Host.Find("Battle").GetComponent<CyreLor.Scenes>().CurrentMap.Path);
            // This listener is on the scene manager, not the UI, so it hears the LevelLoaded sent
            // from there.
            Listener heard = Listener.On(StaticType.SceneManager);
            Click("PanelMain(Clone)/ToBattle");
            Play.Do("wait 0.1");
            object[] loaded = heard.Parameters[heard.Heard.IndexOf(Message.LevelLoaded)];
            // LevelLoaded carries index 0, the path "main" and a true flag, and the message just
            // before it reports progress 1.
            Assert.Equal((0, "main", true), (loaded.Get<int>(0), loaded.Get<string>(0), loaded.Get<bool>(0)));
            Assert.Equal(1f, heard.Parameters[heard.Heard.IndexOf(Message.LevelLoaded) - 1].Get<float>(0));
            // Loading a bundled scene straight through Unity's scene manager still reports a map
            // entity, here "arena", marked as a battle.
            AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, "scenes"));
            UnityEngine.SceneManagement.SceneManager.LoadScene("Arena");
            Play.Do("wait 0.1");
            IMapEntity arena = heard.Parameters.Last().Get<IMapEntity>(0);
            Assert.Equal(("arena", true), (arena.Path, arena.IsBattle));
            // The slomo console line sets Time.timeScale to the given value.
            Cheat("slomo 0.5");
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void PreBattleScreens()
        {
            Start();
            Click("PanelMain(Clone)/Mode");
            // Search on the global map goes straight to the Battle page.
            Click("WindowMode(Clone)/GlobalMap");
            Click("WindowGlobalMap(Clone)/Search");
            Assert.Equal(Page.Battle, StaticType.UI.Instance<IUI>().CurrentPage);
            // The second start in this test runs the room flow from a fresh base page.
            Start();
            Room.Open(false);
            Listener heard = Listener.On(StaticType.UI);
            Send(Message.JoinRoom);
            Send(Message.Connected);
            // PrepareToStartBattle with 5 shows the waiting panel with the room's count of 3
            // players and a 5-second timer; StartBattle hides it.
            Raise(NetEvent.PrepareToStartBattle, 5);
            Assert.Equal(("3", "5", true), (Text("PanelWaiting(Clone)/Count"), Text("PanelWaiting(Clone)/Timer/Text"), Active("PanelWaiting(Clone)/Timer")));
            Raise(NetEvent.StartBattle);
            Assert.False(Active("PanelWaiting(Clone)"));
            Click("PanelMain(Clone)/Mode");
            ItemMap map = Host.Find("UIMain/WindowMode(Clone)/Maps").GetComponentInChildren<ItemMap>();
            // The map card's title joins codename, location and rank on three lines, with the map
            // picture beside it.
            Assert.Equal(("LABEL_CODENAME: iMain\nLABEL_LOCATION: iMoscow\nLABEL_RANK: 1", "main"), (map.transform.Find("Title").GetComponent<Text>().text, map.transform.Find("Image").GetComponent<Image>().sprite.name));
            // The first click on the map card leaves Maps[0] marked not available; the card is
            // clicked again before Deathmatch is picked.
            Play.Do("click UIMain/WindowMode(Clone)/Maps/" + map.name);
            Assert.False(Host.Find("Battle").GetComponent<CyreLor.Scenes>().Maps[0].IsAvailable);
            Play.Do("click UIMain/WindowMode(Clone)/Maps/" + map.name);
            Click("WindowMode(Clone)/Deathmatch");
            // The scene manager over bundles sends no ToBattle with the map, so the loading page shows
            // none; the map has loaded. A ToBattle that names the map shows it.
            Assert.Equal("100%", Text("WindowLoading(Clone)/Percent"));
            Send(Message.ToBattle, "main", Host.Find("Battle").GetComponent<CyreLor.Scenes>().Maps[0]);
            // The title is the map's name key in upper case, and progress restarts at 0%.
            Assert.Equal(("IMAIN", "0%", "main"), (Text("WindowLoading(Clone)/Title"), Text("WindowLoading(Clone)/Percent"), Get<Image>("WindowLoading(Clone)/Map").sprite.name));
            Send(Message.RequestPage, Page.Loading);
            // A sent tip is shown; within 5.1 seconds the window asks for exactly one more tip.
            Send(Message.SendTip, Resources.Load<TipEntity>("Entities/Tips/Reload"));
            Assert.Equal("iTipReload", Text("WindowLoading(Clone)/Tip"));
            int asked = heard.Heard.Count(message => message == Message.GetTip);
            Play.Do("wait 5.1");
            Assert.Equal(asked + 1, heard.Heard.Count(message => message == Message.GetTip));
        }

        private const string Hud = "PanelBattle(Clone)/";

        [Fact]
        public void KillFeedAndHudPanels()
        {
            Battle();
            Listener heard = Listener.On(StaticType.UI);
            // Five kill lines with alternating team flags; the feed keeps four and drops the
            // oldest, P0.
            for (int i = 0; i < 5; i++)
            {
                Send(Message.BattleMessageRequest, "P" + i, "V" + i, "label_kill", "", i % 2, false);
            }
            Host.Frame();
            string[] lines = Chat();
            Assert.Equal(4, lines.Length);
            Assert.DoesNotContain(lines, line => line.Contains(">P0<"));
            Assert.Contains("<color=#3080FF>P4</color><color=#FF3030>V4</color>", lines);
            // Lines expire: 6.1 seconds later the feed is empty.
            Play.Do("wait 6.1");
            Assert.Empty(Chat());
            Send(Message.Zoom, true);
            // With a Clamper of 0, 0.4 and 1, the timer shows the middle value as "0.40" and as
            // slider value 0.4.
            Send(Message.AutoShotTimer, new Clamper(0f, 0.4f, 1f));
            Assert.Equal((true, "0.40", 0.4f), (Active(Hud + "Crosshair"), Get<TMPro.TextMeshProUGUI>(Hud + "Crosshair/Timer/Text").text, Get<Slider>(Hud + "Crosshair/Timer").value));
            // Moving the zoom slider reports the new value through ZoomPercent.
            Get<Slider>(Hud + "Crosshair/Zoom").value = 0.3f;
            Assert.Equal(0.3f, heard.Parameters[heard.Heard.IndexOf(Message.ZoomPercent)].Get<float>(0));
            Send(Message.Zoom, false);
            Assert.False(Active(Hud + "Crosshair"));
            // The soldier walks into the spikes: his death goes to the feed and his health to the tint.
            Play.Do("axis Horizontal 1");
            Play.Do("wait 2");
            Send(Message.Kills, 3);
            Send(Message.Timer, 75);
            // After the death the damage tint is at full alpha; 3 kills and a timer of 75 seconds
            // show as "3" and "01:15".
            Assert.Equal((1f, "3", "01:15"), (Get<Image>(Hud + "Damage").color.a, Get<TMPro.TextMeshProUGUI>(Hud + "Kills").text, Get<TMPro.TextMeshProUGUI>(Hud + "Timer").text));
            Assert.Equal(new[] { "<color=#3080FF>Soldier</color><color=#FF3030>Soldier</color>" }, Chat());
            // HidePanels with true hides both the kills and the timer.
            Send(Message.HidePanels, true);
            Assert.False(Active(Hud + "Kills") || Active(Hud + "Timer"));
        }

        [Fact]
        public void ParameterAndWeaponHud()
        {
            IUnitController player = Battle();
            // HP of 49.8 out of 100 shows as "49", and the fill uses that same 49, giving 0.49.
            Send(Message.ParameterChanged, SettingName.HP, 49.8f, 100f);
            Assert.Equal(("49", "100", 0.49f), (Text(Hud + "HP/Current"), Text(Hud + "HP/Max"), Get<Image>(Hud + "HP/Fill").fillAmount));
            // One shot leaves 6 rounds in the magazine and 42 in reserve.
            Play.Do("key Fire1");
            Assert.Equal("6/42", Text(Hud + "Shells"));
            Send(Message.WeaponUsed, WeaponSlot.Secondary);
            Assert.Equal("iDesertEagle", Text(Hud + "Cage/Weapon"));
            // ToBattle on the cage parameter resets the shown weapon to the empty one.
            Get<PlayerParameter>(Hud + "Cage").Reaction(Message.ToBattle);
            Assert.Equal("iEmpty", Text(Hud + "Cage/Weapon"));
            string card = Hud + "Weapons/ItemWeaponBattle(Clone)/";
            Assert.Equal(("Weapon_DesertEagle_Name", "7", "42"), (Text(card + "Title"), Text(card + "Cage"), Text(card + "Ammunition")));
            // Sending the current weapon again adds no second card to the weapons panel.
            Send(Message.WeaponChase, player.WeaponSwitcher.CurrentWeapon);
            Assert.Equal(1, Host.Find("UIMain/" + Hud + "Weapons").transform.childCount);
        }

        [Fact]
        public void ContextWidgetsAndIndicators()
        {
            IUnitController player = Battle();
            // The target is any hit-point system that isn't the player's.
            HitPointsSystem target = Object.FindObjectsOfType<HitPointsSystem>().First(hp => hp.transform != player.Transform);
            GameObject bar = new GameObject("Bar");
            Image fill = bar.AddComponent<Image>();
            HitPointsContext context = bar.AddComponent<HitPointsContext>();
            // The HP context is wired by hand: its "hp" image is set, then Init binds it to the
            // target.
            Prefabs.Set(context, "hp", fill);
            context.Init(target);
            // A hit with a Clamper of 0, 25 and 100 fills 0.25, and Respawn refills it to 1.
            target.Event(Message.Hit, new Clamper(0f, 25f, 100f));
            Assert.Equal(0.25f, fill.fillAmount);
            target.Event(Message.Respawn);
            Assert.Equal(1f, fill.fillAmount);
            Assert.False(Active(Hud + "Use"));
            // A door two units ahead of the player brings up the Use prompt after a short wait.
            GameObject door = new GameObject("Door");
            door.transform.position = player.Transform.position + Vector3.forward * 2;
            door.AddComponent<CyreLor.INTERACTIVES.InteractiveBehavior>();
            Play.Do("wait 0.1");
            Assert.True(Active(Hud + "Use"));
            Listener heard = Listener.On(StaticType.UI);
            Send(Message.HighlighlerCreated, target.transform);
            ButtonContext button = Host.Find("UIMain/WindowIndicators(Clone)").GetComponentInChildren<ButtonContext>(true);
            // The indicator's button is replaced by one made for the target with the secondary
            // type and slot; its click sends a SelectItem request for item 1, and hovering
            // highlights the secondary slot.
            Object.Destroy(button.gameObject);
            button = UIItemType.ItemLoginContext.Create<ButtonContext>(Host.Find("UIMain/WindowIndicators(Clone)").transform, target.transform, ItemShopType.ItemSecondary, WeaponSlot.Secondary);
            button.Click();
            button.OnHover();
            object[] request = heard.Parameters[heard.Heard.IndexOf(Message.SelectItem)];
            Assert.Equal((MessageType.Request, ItemShopType.ItemSecondary, 1), (request.Get<MessageType>(0), request.Get<ItemShopType>(0), request.Get<IShopEntity>(0).ID));
            Assert.Equal((WeaponSlot.Secondary, true), (heard.Parameters[heard.Heard.IndexOf(Message.HighlightItem)].Get<WeaponSlot>(0), heard.Parameters[heard.Heard.IndexOf(Message.HighlightItem)].Get<bool>(0)));
        }

        [Fact]
        public void BattleToasts()
        {
            Battle();
            CanvasGroup toast = Get<CanvasGroup>("WindowBattleAchievements(Clone)");
            // Worked fade: about 0.5 alpha at 0.5 seconds, full at 3.5 seconds, almost gone at 7.1
            // seconds.
            Send(Message.BattleAchieveRequest, "iHit", 12);
            Play.Do("wait 0.5");
            Assert.Equal(("iHit", "+12"), (Text("WindowBattleAchievements(Clone)/Action"), Text("WindowBattleAchievements(Clone)/Points")));
            Assert.InRange(toast.alpha, 0.45f, 0.55f);
            Play.Do("wait 3");
            Assert.Equal(1f, toast.alpha);
            Play.Do("wait 3.6");
            Assert.InRange(toast.alpha, 0f, 0.05f);
            // A second achievement during the first one's hold is not faded out by the first.
            Send(Message.BattleAchieveRequest, "iHit", 5);
            Play.Do("wait 3");
            // The second achievement is sent 3 seconds after the one before it; 2 seconds later it
            // still shows "+50" at full alpha.
            Send(Message.BattleAchieveRequest, "iKill", 50);
            Play.Do("wait 2");
            Assert.Equal(("+50", 1f), (Text("WindowBattleAchievements(Clone)/Points"), toast.alpha));
            Send(Message.BattleInformation, "Hold the hill");
            Assert.Equal(("Hold the hill", true), (Text("WindowBattleInformation(Clone)/Label"), Active("WindowBattleInformation(Clone)/Label")));
            // Sending null as the information hides the label.
            Send(Message.BattleInformation, new object[] { null });
            Assert.False(Active("WindowBattleInformation(Clone)/Label"));
            // A second announcement replaces the first; it still shows 2 seconds after arriving
            // and is hidden 1.1 seconds later.
            Send(Message.Annoncement, "label_Game");
            Play.Do("wait 2");
            Send(Message.Annoncement, "iSpawn");
            Play.Do("wait 2");
            Assert.Equal(("iSpawn", true), (Get<TMPro.TextMeshProUGUI>("WindowAnnoncement(Clone)/Label").text, Active("WindowAnnoncement(Clone)")));
            Play.Do("wait 1.1");
            Assert.False(Active("WindowAnnoncement(Clone)"));
            // ShowWindowRequest hides the camera window with false and shows it again with true.
            Send(Message.ShowWindowRequest, false);
            Assert.False(Active("WindowCamera(Clone)"));
            Send(Message.ShowWindowRequest, true);
            Assert.True(Active("WindowCamera(Clone)"));
        }

        [Fact]
        public void ResultsTable()
        {
            IUnitController player = Battle();
            Listener heard = Listener.On(StaticType.UI);
            // A calculated result opens the window without Respawn, with the teams and without the
            // player block, and unlocks the cursor; closing it locks the cursor again.
            Send(Message.Result, true, ResultContext.CalculatedResult);
            Assert.Equal((true, false, true, false), (Active("WindowResult(Clone)"), Active("WindowResult(Clone)/Respawn"), Active("WindowResult(Clone)/Teams"), Active("WindowResult(Clone)/Player")));
            Assert.False(heard.Parameters[heard.Heard.IndexOf(Message.LockCursor)].Get<bool>(0));
            Send(Message.Result, false);
            Assert.Equal((false, true), (Active("WindowResult(Clone)"), heard.Parameters[heard.Heard.LastIndexOf(Message.LockCursor)].Get<bool>(0)));
            // Once the player has died, the result window offers Respawn.
            player.Transform.GetComponent<HitPointsSystem>().Die(-1, (int)ColliderType.Body);
            Assert.True(Active("WindowResult(Clone)/Respawn"));
            Send(Message.Result, false);
            // The teams are filled by hand: blue scores 4 with the player, red scores 2 with Bob
            // and Cid built by the units loader.
            Dictionary<int, TeamNet> teams = StaticType.GameRules.Instance<IGameRules>().Teams;
            teams[0] = new TeamNet { Score = 4 };
            teams[0].Players.Add(player.Transform.GetComponent<SimpleNetPlayer>());
            teams[1] = new TeamNet { Score = 2 };
            foreach (string name in new[] { "Bob", "Cid" })
            {
                GameObject unit = StaticType.UnitsLoader.Instance<UnitsLoader>().Create(1, false, false);
                unit.name = name;
                teams[1].Players.Add(unit.GetComponent<SimpleNetPlayer>());
            }
            // Holding Tab shows the table and releasing it hides it.
            Play.Do("hold Tab");
            Assert.Equal(("4", "2"), (Text("WindowResult(Clone)/Teams/BlueScore"), Text("WindowResult(Clone)/Teams/RedScore")));
            Transform red = Host.Find("UIMain/WindowResult(Clone)/Teams/Red").transform;
            // Cid, added second, is the second red row, at y -30.
            Assert.Equal(("Cid", -30f), (red.GetChild(1).Find("Login").GetComponent<Text>().text, red.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y));
            Assert.Equal("Soldier", Text("WindowResult(Clone)/Teams/Blue/ItemTeamPlayer(Clone)/Login"));
            Play.Do("release Tab");
            Assert.False(Active("WindowResult(Clone)"));
            Send(Message.BattleTime, "01:15");
            ItemResult frags = Get<ItemResult>("WindowResult(Clone)/Player/Frags");
            // Move(2) places the row at y -80, and the label reads "FRAGS".
            frags.Set("5");
            frags.Move(2);
            Assert.Equal(("01:15", "FRAGS", "5", -80f), (Text("WindowResult(Clone)/BattleTime"), Text("WindowResult(Clone)/Player/Frags/Label"), Text("WindowResult(Clone)/Player/Frags/Value"), frags.GetComponent<RectTransform>().anchoredPosition.y));
        }

        [Fact]
        public void PauseAndExit()
        {
            Battle();
            Listener heard = Listener.On(StaticType.UI);
            // The battle menu opens from the HUD; Resume closes it, locks the cursor and stays on
            // the Battle page.
            Click(Hud + "Menu");
            Assert.True(Active("WindowBattleMenu(Clone)"));
            Click("WindowBattleMenu(Clone)/Resume");
            Assert.Equal((false, true, Page.Battle), (Active("WindowBattleMenu(Clone)"), heard.Parameters[heard.Heard.LastIndexOf(Message.LockCursor)].Get<bool>(0), StaticType.UI.Instance<IUI>().CurrentPage));
            Click(Hud + "Menu");
            Click("WindowBattleMenu(Clone)/Exit");
            // Exit from the battle menu asks for confirmation with None as the target page; Cancel
            // closes only the confirmation.
            Assert.Equal(("iExitCaption", Page.None), (Text("WindowApplyExit(Clone)/Caption"), heard.Parameters[heard.Heard.LastIndexOf(Message.ApplyExitWindowData)].Get<Page>(0)));
            Click("WindowApplyExit(Clone)/Cancel");
            Assert.Equal((false, true), (Active("WindowApplyExit(Clone)"), Active("WindowBattleMenu(Clone)")));
            // ToBase hides the menu and asks with its own caption.
            Click("WindowBattleMenu(Clone)/ToBase");
            Assert.Equal(("iToBaseCaption", true, false), (Text("WindowApplyExit(Clone)/Caption"), Active("WindowApplyExit(Clone)"), Active("WindowBattleMenu(Clone)")));
            // Applying and typing 1 disconnects from the battle without exiting the game; from the
            // base page, the same confirmation exits.
            Click("WindowApplyExit(Clone)/Apply");
            Play.Do("type 1");
            Assert.Equal((true, false), (heard.Heard.Contains(Message.Disconnect), heard.Heard.Contains(Message.Exit)));
            Start();
            heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/Exit");
            Assert.Equal(("iExitCaption", true), (Text("WindowApplyExit(Clone)/Caption"), Active("WindowApplyExit(Clone)")));
            Click("WindowApplyExit(Clone)/Apply");
            Play.Do("type 1");
            Assert.Contains(Message.Exit, heard.Heard);
        }

        [Fact]
        public void LoginAndAccount()
        {
            Start();
            // Before sign-in the login is empty, the level is 1, credits show as "5,000" with a
            // thousands separator, and the experience bar is empty.
            Assert.Equal(("", "1", "5,000", 0f), (Text("WindowAccountInfo(Clone)/Login"), Text("WindowAccountInfo(Clone)/Level"), Text("WindowAccountInfo(Clone)/Credits"), Get<Image>("WindowAccountInfo(Clone)/Expa").fillAmount));
            Click("PanelMain(Clone)/Login");
            Button signIn = Get<Button>("WindowLogin(Clone)/SignIn");
            // Login "abc" with password "abc" enables sign-in, while login "ab" or a blank
            // password disables it.
            Type("WindowLogin(Clone)/Login", "ab");
            Type("WindowLogin(Clone)/Password", "abc");
            Assert.False(signIn.interactable);
            Type("WindowLogin(Clone)/Login", "abc");
            Assert.True(signIn.interactable);
            Type("WindowLogin(Clone)/Password", " ");
            Assert.False(signIn.interactable);
            // Clicking the disabled button keeps the Login page.
            Click("WindowLogin(Clone)/SignIn");
            Assert.Equal(Page.Login, StaticType.UI.Instance<IUI>().CurrentPage);
            Type("WindowLogin(Clone)/Login", "Tester");
            Type("WindowLogin(Clone)/Password", "secret");
            Listener heard = Listener.On(StaticType.UI);
            Click("WindowLogin(Clone)/SignIn");
            Assert.Equal((Page.Base, true), (StaticType.UI.Instance<IUI>().CurrentPage, heard.Heard.Contains(Message.EntitiesInited)));
            // Setting the credits resource updates the account window at once, to "7,000".
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.credits").Set(7000);
            Assert.Equal(("Tester", "7,000"), (Text("WindowAccountInfo(Clone)/Login"), Text("WindowAccountInfo(Clone)/Credits")));
            // After the wait and a restart, opening Login fills in the saved login and password
            // and signs in on its own within 0.1 seconds.
            Play.Do("wait 10");
            Start(true);
            heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/Login");
            Assert.Equal(("Tester", "secret"), (Get<InputField>("WindowLogin(Clone)/Login").text, Get<InputField>("WindowLogin(Clone)/Password").text));
            Play.Do("wait 0.1");
            Assert.Equal((Page.Base, true), (StaticType.UI.Instance<IUI>().CurrentPage, heard.Heard.Contains(Message.EntitiesInited)));
        }

        [Fact]
        public void SaveConflictChooser()
        {
            Start();
            Listener heard = Listener.On(StaticType.UI);
            Click("PanelMain(Clone)/Login");
            // Show takes the server data and then the local data; each side's credits and level
            // fill its own column.
            Get<WindowServerData>("WindowServerData(Clone)").Show(true, new Dictionary<string, object> { ["credits"] = 900, ["level"] = 3 }, new Dictionary<string, object> { ["credits"] = 100, ["level"] = 1 });
            Assert.Equal(("900", "3", "100"), (Get<TMPro.TextMeshProUGUI>("WindowServerData(Clone)/Server/Credits").text, Get<TMPro.TextMeshProUGUI>("WindowServerData(Clone)/Server/Level").text, Get<TMPro.TextMeshProUGUI>("WindowServerData(Clone)/Local/Credits").text));
            // Choosing Local sends LocalClick but no ServerClick, and goes on to the base page.
            Click("WindowServerData(Clone)/Local");
            Play.Do("wait 1");
            Assert.Equal((true, false, Page.Base), (heard.Heard.Contains(Message.LocalClick), heard.Heard.Contains(Message.ServerClick), StaticType.UI.Instance<IUI>().CurrentPage));
        }

        [Fact]
        public void CloudSaveOfACollection()
        {
            Start();
            // The cloud save goes to playfab.json in the data path, a JSON object keyed by
            // collection id.
            string file = System.IO.Path.Combine(Play.DataPath, "playfab.json");
            ReferenceSender purchases = JsonUtility.FromJson<ReferenceSender>("{\"type\": 3, \"id\": \"purchases\"}");
            ReferenceSender resources = JsonUtility.FromJson<ReferenceSender>("{\"type\": 1, \"id\": \"resources\"}");
            // With both senders attached, sending the purchases collection writes it at once,
            // while resources only appear at the next tick.
            purchases.Attach();
            resources.Attach();
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.credits").Set(7000);
            ExtensionsBase.GetDatas<DataCollection>(ReferenceType.Purchases).Send();
            Assert.Contains("\"purchases\"", System.IO.File.ReadAllText(file));
            Assert.DoesNotContain("\"resources\"", System.IO.File.ReadAllText(file));
            // After 10.1 seconds the resources entry holds the 7000 credits.
            Play.Do("wait 10.1");
            Dictionary<string, string> saved = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(file));
            Assert.Contains("7000", saved["resources"]);
            // A save that fails (the file can't be written) goes out again at the next tick.
            System.IO.File.Delete(file);
            // A directory with the file's name blocks the write at the next tick; once it is
            // removed, the following tick writes 8000.
            System.IO.Directory.CreateDirectory(file);
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.credits").Set(8000);
            Play.Do("wait 10");
            System.IO.Directory.Delete(file);
            Play.Do("wait 10");
            Assert.Contains("8000", System.IO.File.ReadAllText(file));
        }

        [Fact]
        public void NetPlayersAndRemoteAnimation()
        {
            IUnitController player = Battle();
            SimpleNetPlayer me = player.Transform.GetComponent<SimpleNetPlayer>();
            // The local player is its own, team 0, named "Soldier", with its view ID as player ID.
            Assert.Equal((true, true, 0, "Soldier", player.Transform.GetComponent<SingleSync>().ViewID), (me.IsLocal, me.IsMine, me.TeamID, me.NickName, me.PlayerID));
            CyreLor.NET.AnimatorHandler handler = new GameObject("Remote").AddComponent<CyreLor.NET.AnimatorHandler>();
            Listener heard = new Listener();
            handler.AddSubscriber(heard);
            // The remote handler follows the local player, so the player's movement events reach
            // it.
            handler.SetPlayer(me);
            // A movement of z 3 comes out as direction z 0.99 with speed 0.6 and no aiming; a
            // small one of 0.05 gives speed 0.
            me.Event(Message.Movement, new Vector3(0, 0, 3));
            Host.Frame();
            object[] movement = heard.Parameters[heard.Heard.LastIndexOf(Message.Movement)];
            Assert.Equal((0.99f, 0.6f), (movement.Get<Vector3>(0).z, movement.Get<float>(0)));
            Assert.Equal(Vector3.zero, heard.Parameters[heard.Heard.LastIndexOf(Message.Aiming)].Get<Vector3>(0));
            me.Event(Message.Movement, new Vector3(0, 0, 0.05f));
            Host.Frame();
            Assert.Equal(0f, heard.Parameters[heard.Heard.LastIndexOf(Message.Movement)].Get<float>(0));
            // Both lists are cleared together, so the filter below sees only the new messages.
            heard.Heard.Clear();
            heard.Parameters.Clear();
            // WeaponUsed 2 and 5 come out as Melee and AssaultRifle, and Destroy sends the
            // Animator destroy type; single-parameter messages are the ones kept.
            handler.Reaction(Message.WeaponUsed, 2);
            handler.Reaction(Message.WeaponUsed, 5);
            handler.Reaction(Message.Destroy);
            Assert.Equal(new object[] { WeaponClass.Melee, WeaponClass.AssaultRifle, DestroyType.Animator }, heard.Parameters.Where(parameters => parameters.Length == 1).Select(parameters => parameters[0]));
        }
    }
}
