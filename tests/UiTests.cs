/*
 * Drives the UI end to end: each test starts a named scene through Play, acts through scripted
 * input commands or messages sent straight to the UI's Reaction entry point, then checks the
 * current page, scene objects, option values and the messages the UI broadcasts back. The nested
 * Listener records every broadcast heard after it subscribes, so a test can read the parameters of
 * the latest message of a kind. StartBase performs the loading wait and the privacy agreement, and
 * many tests need it to reach the Base page first. Several tests restart the scene to check that
 * saved values survive a reload.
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
    /// <summary>
    /// Every test starts its own scene before acting, either directly with Play.Start or through
    /// StartBase.
    /// </summary>
    public class UiTests
    {
        /// <summary>
        /// Subscriber double that keeps every message the UI hands it, in arrival order, so tests
        /// can clear, filter or query the record.
        /// </summary>
        private class Listener : ISubscriber
        {
            /// <summary>
            /// Tests may clear this list to count only the messages caused by a later step, as
            /// ApplyChangeCancelSaveOptions does before OptionOk.
            /// </summary>
            public readonly List<(Message message, object[] parameters)> Heard = new List<(Message, object[])>();
            public string Description => "listener";
            /// <summary>
            /// Records every message of any kind, keeping the parameter array as it arrived.
            /// </summary>
            public void Reaction(Message message, params object[] parameters) => Heard.Add((message, parameters));
            /// <summary>
            /// Returns the parameters of the newest entry for the message; if that message was
            /// never heard, LastOrDefault yields the default tuple, so the result is null.
            /// </summary>
            public object[] Last(Message message) => Heard.LastOrDefault(h => h.message == message).parameters;
        }

        /// <summary>
        /// Casts the registered IUI to the concrete UIMain so tests can read CurrentPage and the UI
        /// transform; the cast throws InvalidCastException if another IUI type is registered.
        /// </summary>
        private static UIMain Ui => (UIMain)StaticType.UI.Instance<IUI>();

        /// <summary>
        /// Feeds a message directly into the UI's Reaction as if it had been broadcast, bypassing
        /// buttons and input.
        /// </summary>
        private static void Send(Message message, params object[] parameters) => StaticType.UI.Reaction(message, parameters);

        /// <summary>
        /// Subscribing after the scene has started means only messages sent from this point on are
        /// captured.
        /// </summary>
        private static Listener Listen()
        {
            var listener = new Listener();
            StaticType.UI.AddSubscriber(listener);
            return listener;
        }

        /// <summary>The common scene on its Base page, once the profile has loaded and the privacy policy is agreed.</summary>
        private static void StartBase()
        {
            Play.Start("common");
            // The half-second wait lets loading finish and the privacy window appear;
            // LoadingAndConsent checks that the page is PrivatePolicy at that point.
            Play.Do("wait 0.5");
            Play.Do("click UIMain/WindowPrivatePolicy/Agree");
            // Fails early if the consent flow did not land on Base, because callers click
            // Base-page buttons next.
            Assert.Equal(Page.Base, Ui.CurrentPage);
        }

        /// <summary>
        /// Looks the object up by its hierarchy path and then takes the component; Unity's
        /// GetComponent gives null when the component is absent.
        /// </summary>
        private static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

        /// <summary>
        /// Counts only the direct children of UIMain whose name matches exactly. Instantiated
        /// prefabs carry Unity's "(Clone)" suffix, so this catches duplicate instances.
        /// </summary>
        private static int Count(string name) => Ui.transform.Cast<Transform>().Count(t => t.name == name);

        [Fact]
        public void PageRouting()
        {
            StartBase();
            Listener listener = Listen();
            Play.Do("click UIMain/PanelMain(Clone)/Shop");
            Assert.Equal(Page.Shop, Ui.CurrentPage);
            // Each pair is a message and the page it must open. ToBattle lands on Loading rather
            // than Battle, and ExitMenuReturn lands on Battle.
            var routes = new (Message, Page)[] { (Message.SignIn, Page.Base), (Message.ToShop, Page.Shop), (Message.ToEquipment, Page.Equipment),
                (Message.ToGameMode, Page.GameMode), (Message.ToSettings, Page.Settings), (Message.ToBattle, Page.Loading), (Message.ExitMenu, Page.ExitMenu),
                (Message.ExitMenuReturn, Page.Battle), (Message.ToHangar, Page.Base) };
            foreach (var (message, page) in routes)
            {
                Send(message);
                Assert.Equal(page, Ui.CurrentPage);
                // Every switch must also broadcast SetPage with the new page as its first
                // parameter.
                Assert.Equal(page, listener.Last(Message.SetPage).Get<Page>(0));
            }
            // A Battle page request locks the cursor; a later request for a menu page such as Shop
            // must release it.
            Send(Message.RequestPage, Page.Battle);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Send(Message.RequestPage, Page.Shop);
            Assert.NotEqual(CursorLockMode.Locked, Cursor.lockState);
        }

        [Fact]
        public void DialogReturns()
        {
            StartBase();
            Listener listener = Listen();
            Send(Message.ExitMenu);
            // ApplyExitWindow carries the page to return to, and the UI echoes it back in
            // ApplyExitWindowData while showing the ApplyExit page.
            Send(Message.ApplyExitWindow, Page.Base);
            Assert.Equal(Page.ApplyExit, Ui.CurrentPage);
            Assert.Equal(Page.Base, listener.Last(Message.ApplyExitWindowData).Get<Page>(0));
            // Cancelling the confirmation returns to ExitMenu, where the dialog was opened from,
            // not to the page it carried.
            Send(Message.ApplyWindowCancel);
            Assert.Equal(Page.ExitMenu, Ui.CurrentPage);
            Send(Message.ToSettings);
            // Settings opened from ExitMenu return to ExitMenu on cancel; the lines below check
            // that settings opened from Base return to Base on Ok.
            Send(Message.OptionCancel);
            Assert.Equal(Page.ExitMenu, Ui.CurrentPage);
            Send(Message.RequestPage, Page.Base);
            Play.Do("click UIMain/PanelMain(Clone)/Settings");
            Assert.Equal(Page.Settings, Ui.CurrentPage);
            Play.Do("click UIMain/WindowSettings/Ok");
            Assert.Equal(Page.Base, Ui.CurrentPage);
        }

        [Fact]
        public void UIPrefabSets()
        {
            Play.Start("common");
            // Right after start, the loading screen is the only prefab set present.
            Assert.Equal(1, Count("WindowLoadingScreen(Clone)"));
            Send(Message.RequestPage, Page.Base);
            // The prefab swap shows up one frame after the page request, so counts are checked
            // after Host.Frame.
            Host.Frame();
            Assert.Equal(0, Count("WindowLoadingScreen(Clone)"));
            Assert.Equal(1, Count("PanelMain(Clone)"));
            Assert.Equal(1, Count("PanelPlayer(Clone)"));
            // Going Battle to Base and repeating the Base request must leave exactly one main
            // panel and one player panel and no battle panel.
            Send(Message.RequestPage, Page.Battle);
            Send(Message.RequestPage, Page.Base);
            Send(Message.RequestPage, Page.Base);
            Host.Frame();
            Assert.Equal(0, Count("PanelBattle(Clone)"));
            Assert.Equal(1, Count("PanelMain(Clone)"));
            Assert.Equal(1, Count("PanelPlayer(Clone)"));
            // Switches UIMain's mode field to SceneLoading. In this mode LevelLoaded(true) must
            // move the UI to Battle and replace the main panel with the battle panel.
            Prefabs.Set(Ui, "mode", UIInstantiateMode.SceneLoading);
            Send(Message.LevelLoaded, true);
            Host.Frame();
            Assert.Equal(Page.Battle, Ui.CurrentPage);
            Assert.Equal(1, Count("PanelBattle(Clone)"));
            Assert.Equal(0, Count("PanelMain(Clone)"));
        }

        [Fact]
        public void UISingletonAndScale()
        {
            Play.Start("common");
            // Resets the host and rebuilds the scene with a 2160-pixel screen height, so the UI is
            // created at that height.
            Host.Reset(Play.DataPath);
            Screen.height = 2160;
            Example.Scenes.Build("common");
            Host.Frame();
            Assert.Equal(2f, Ui.K);
            UIMain first = Ui;
            // Adds a second UIMain. Within a frame it must be destroyed while the first instance
            // stays registered.
            var second = new GameObject("Second").AddComponent<UIMain>();
            Host.Frame();
            // Unity's overloaded == reports a destroyed object as null even though the C#
            // reference still exists, so the check uses == rather than Assert.Null.
            Assert.True(second == null);
            Assert.Same(first, Ui);
        }

        [Fact]
        public void TouchTrail()
        {
            Play.Start("mergegames");
            GameObject trail = Host.Find("UIMain/Trail(Clone)");
            Assert.False(trail.activeSelf);
            Play.Do("hold Mouse0");
            Play.Do("wait 0.1");
            Assert.True(trail.activeSelf);
            // The trail follows the pointer: its anchoredPosition, a Vector2 widened to a Vector3
            // with z 0, must equal the mouse position converted by ToUI.
            Assert.Equal(Input.mousePosition.ToUI(), (Vector3)((RectTransform)trail.transform).anchoredPosition);
            Play.Do("release Mouse0");
            Play.Do("wait 0.1");
            Assert.False(trail.activeSelf);
        }

        [Fact]
        public void TweenService()
        {
            Play.Start("common");
            var tweens = StaticType.TweenAnimation.Instance<ITweenAnimation>();
            Transform t = new GameObject("T").transform;
            int ends = 0;
            // Cycle mode with a count of 2 on a 0.1-second scale tween from 1 to 2 must call the
            // callback twice and finish back at scale 1.
            tweens.Tween(t, () => ends++, TweenParameter.Scale, Vector3.one, Vector3.one * 2, 0.1f, 0, TweenMode.Cycle, 2);
            tweens.Tween(t, null, TweenParameter.Position, Vector3.zero, Vector3.one, 0.1f, 0, TweenMode.OneWay, 1);
            Host.Frames(2);
            // Two frames in, the scale must lie strictly between the end values, which shows it is
            // interpolated rather than jumping.
            Assert.InRange(t.localScale.x, 1.1f, 1.9f);
            Host.Wait(1);
            Assert.Equal(2, ends);
            Assert.Equal(Vector3.one, t.localScale);
            Assert.Equal(Vector3.zero, t.localPosition);
            // The 0.5-second delay keeps the position at zero for the first 0.4 seconds. With a
            // count of -1 the callback keeps firing, so ends rises past 4, meaning more than two
            // further completions.
            tweens.Tween(t, () => ends++, TweenParameter.Position, Vector3.zero, Vector3.one, 0.1f, 0.5f, TweenMode.OneWay, -1);
            Host.Wait(0.4f);
            Assert.Equal(Vector3.zero, t.localPosition);
            Host.Wait(2);
            Assert.True(ends > 4);
            // Stop on the transform must end its running tween, so the counter stays frozen
            // through the following second.
            tweens.Stop(t);
            int stopped = ends;
            Host.Wait(1);
            Assert.Equal(stopped, ends);
        }

        [Fact]
        public void ButtonPressEffect()
        {
            StartBase();
            // The parameters are text, a flag and a duration; a duration of 0 keeps the panel up
            // until it is closed, as PopUps checks.
            Send(Message.ShowSimplePanel, "Hello", false, 0);
            Assert.Equal("Hello", Get<TMPro.TextMeshProUGUI>("UIMain/PanelSimpleShow/Panel/Caption").text);
            Play.Do("click UIMain/PanelSimpleShow/Panel/Close");
            // The close click does not hide the panel at once; it disappears within 0.1 seconds,
            // after the press effect.
            Assert.True(Host.Find("UIMain/PanelSimpleShow/Panel").activeSelf);
            Host.Wait(0.1f);
            Assert.False(Host.Find("UIMain/PanelSimpleShow/Panel").activeSelf);
            // After the press the Close button sits at 0.95 scale, checked to three decimal
            // places.
            Assert.Equal(0.95f, Host.Find("UIMain/PanelSimpleShow/Panel/Close").transform.localScale.x, 3);
            // Unregisters the tween service and stops every tween under the UI, ending the
            // animations this test started.
            StaticContainer.Set(StaticType.TweenAnimation, null);
            Ui.transform.StopAllTweens();
        }

        [Fact]
        public void InspectorTweens()
        {
            StartBase();
            Transform button = Host.Find("UIMain/PanelMain(Clone)/ToBattle").transform;
            Host.Wait(0.25f);
            // On Base, the ToBattle button's idle animation keeps its scale between 1.02 and 1.08
            // after a quarter second.
            float scale = button.localScale.x;
            Assert.InRange(scale, 1.02f, 1.08f);
            Send(Message.RequestPage, Page.Shop);
            Host.Wait(1);
            // On the Shop page the animation must be halted: two readings 0.2 seconds apart are
            // equal. Returning to Base must restart it.
            scale = button.localScale.x;
            Host.Wait(0.2f);
            Assert.Equal(scale, button.localScale.x);
            Send(Message.RequestPage, Page.Base);
            Host.Wait(0.2f);
            Assert.NotEqual(scale, button.localScale.x);
        }

        private static IOptions Options => StaticType.Options.Instance<IOptions>();

        [Fact]
        public void OptionsLoad()
        {
            Play.Start("common");
            // A fresh start stores 7 under IsFirstLoading and applies defaults: music 80 and full
            // screen 1, with the settings slider showing 80.
            Assert.Equal(7, PlayerPrefs.GetInt("IsFirstLoading"));
            Assert.Equal(80, Options.GetValue(OptionType.MusicSound));
            Assert.Equal(1, Options.GetValue(OptionType.FullScreen));
            Assert.Equal(80, Get<Slider>("UIMain/WindowSettings/Sound/MusicSound/Value").value);
        }

        [Fact]
        public void OptionRangesAndStoredValue()
        {
            Play.Start("common");
            var language = Resources.Load<OptionEntity>("Entities/Options/Language");
            Assert.Equal(new object[] { "English", "Russian" }, language.Values);
            Assert.Equal(3, Resources.Load<OptionEntity>("Entities/Options/Resolution").Values.Length);
            // An out-of-range 120 for music is clamped to 100.
            Send(Message.OptionChanged, 120f, OptionType.MusicSound);
            Assert.Equal(100, Options.GetValue(OptionType.MusicSound));
            Send(Message.OptionChanged, 40f, OptionType.MusicSound);
            // SettingsSave writes the values explicitly, so the restart right after it keeps 40
            // with no waiting.
            Send(Message.SettingsSave);
            Play.Restart("common");
            Assert.Equal(40, Options.GetValue(OptionType.MusicSound));
            // After the restart, Language with two values and Resolution with three values both
            // report Value.Max 2.
            Assert.Equal(2, Resources.Load<OptionEntity>("Entities/Options/Language").Value.Max);
            Play.Do("wait 0.5");
            Slider sensitivity = Get<Slider>("UIMain/WindowSettings/Game/MouseSensitivity/Value");
            // The sensitivity slider starts at 5 within a range of 0 to 10.
            Assert.Equal((5f, 0f, 10f), (sensitivity.value, sensitivity.minValue, sensitivity.maxValue));
            Assert.Equal(2, Resources.Load<OptionEntity>("Entities/Options/Resolution").Value.Max);
        }

        /// <summary>Opens the settings from the Base page and types a value into an option's slider.</summary>
        private static void SetOption(string tab, string option, string value)
        {
            // The first click targets a button on the Base page's main panel, so callers must
            // already be on Base.
            Play.Do("click UIMain/PanelMain(Clone)/Settings");
            Play.Do("click UIMain/WindowSettings/Tabs/" + tab);
            Play.Do("click UIMain/WindowSettings/" + tab + "/" + option + "/Value");
            Play.Do("type " + value);
        }

        [Fact]
        public void SettingsConfirmAndCancel()
        {
            StartBase();
            SetOption("Sound", "MusicSound", "40");
            Play.Do("click UIMain/WindowSettings/Ok");
            // The long wait comes before the restart, as in the other tests that check values
            // surviving a reload without sending SettingsSave themselves.
            Play.Do("wait 10");
            Play.Restart("common");
            Play.Do("wait 0.5");
            Assert.Equal(Page.Base, Ui.CurrentPage);
            Assert.Equal(40, Options.GetValue(OptionType.MusicSound));
            SetOption("Sound", "MusicSound", "10");
            // A typed value applies immediately (10), and Cancel must restore the last confirmed
            // value of 40.
            Assert.Equal(10, Options.GetValue(OptionType.MusicSound));
            Play.Do("click UIMain/WindowSettings/Cancel");
            Assert.Equal(40, Options.GetValue(OptionType.MusicSound));
            // Resolution index 0 and full screen off apply live, before Ok: the width becomes 1280
            // and the display is windowed.
            SetOption("Video", "Resolution", "0");
            Play.Do("click UIMain/WindowSettings/Video/FullScreen/Value");
            Play.Do("type 0");
            Assert.Equal((1280, false), (Screen.width, Screen.fullScreen));
            Play.Do("click UIMain/WindowSettings/Ok");
            // Ok keeps 1280 by 720 windowed and returns to Base; index 2 then gives a width of
            // 1920.
            Assert.Equal((1280, 720, false, Page.Base), (Screen.width, Screen.height, Screen.fullScreen, Ui.CurrentPage));
            SetOption("Video", "Resolution", "2");
            Play.Do("click UIMain/WindowSettings/Ok");
            Assert.Equal(1920, Screen.width);
        }

        [Fact]
        public void ApplyChangeCancelSaveOptions()
        {
            Play.Start("common");
            Listener listener = Listen();
            Send(Message.ToSettings);
            // One frame lets the settings window open before options are changed.
            Host.Frame();
            Send(Message.OptionChanged, 30f, OptionType.MusicSound);
            Assert.Equal(30, Options.GetValue(OptionType.MusicSound));
            Assert.Equal(30, Get<Slider>("UIMain/WindowSettings/Sound/MusicSound/Value").value);
            Send(Message.OptionCancel);
            // Cancel drops the unsaved 30 and restores the default 80.
            Assert.Equal(80, Options.GetValue(OptionType.MusicSound));
            Send(Message.OptionChanged, 30f, OptionType.MusicSound);
            // Clears the record so that only the messages caused by OptionOk are inspected.
            listener.Heard.Clear();
            Send(Message.OptionOk);
            var groups = listener.Heard.Where(h => h.message == Message.OptionApply).Select(h => h.parameters.Get<OptionsGroupType>(0));
            // Ok must broadcast OptionApply once per group, in this exact order, and also
            // SettingsSave.
            Assert.Equal(new[] { OptionsGroupType.About, OptionsGroupType.Game, OptionsGroupType.Sound, OptionsGroupType.Video }, groups);
            Assert.Contains(listener.Heard, h => h.message == Message.SettingsSave);
            // The saved music value is read back from PlayerPrefs as a float.
            Assert.Equal(30, PlayerPrefs.GetFloat("ItemOption_1_OptionValue"));
        }

[Fact]
        public void OptionQuery()
        {
            Play.Start("common");
            Listener listener = Listen();
            // Defaults are sensitivity 5 and subtitles 0.
            Assert.Equal(5, Options.GetValue(OptionType.MouseSensitivity));
            Assert.Equal(0, Options.GetValue(OptionType.Subtitles));
            Send(Message.InitOptions, true);
            // InitOptions(true) must be answered with SettingsInit, whose first parameter is a
            // list of 7 option entities.
            Assert.Equal(7, listener.Last(Message.SettingsInit).Get<List<IOptionEntity>>(0).Count);
        }

        [Fact]
        public void SettingsTabs()
        {
            Play.Start("common");
            // The Game tab is open by default; clicking a tab shows its page and hides the others.
            Assert.True(Host.Find("UIMain/WindowSettings/Game").activeSelf);
            Assert.False(Host.Find("UIMain/WindowSettings/Sound").activeSelf);
            Play.Do("click UIMain/WindowSettings/Tabs/Sound");
            Assert.True(Host.Find("UIMain/WindowSettings/Sound").activeSelf);
            Assert.False(Host.Find("UIMain/WindowSettings/Game").activeSelf);
            var music = Resources.Load<OptionEntity>("Entities/Options/MusicSound");
            // The music entity reports IsChanged at this point, and OptionRefresh must clear it.
            Assert.True(music.IsChanged);
            Send(Message.OptionRefresh);
            Assert.False(music.IsChanged);
        }

        [Fact]
        public void OptionRowsAndInputs()
        {
            Play.Start("common");
            Play.Do("click UIMain/WindowSettings/Tabs/Sound");
            // The option row is expected at an anchored x of 312.
            Assert.Equal(312, Host.Find("UIMain/WindowSettings/Sound/MusicSound").GetComponent<RectTransform>().anchoredPosition.x);
            Play.Do("click UIMain/WindowSettings/Sound/MusicSound/Value");
            Play.Do("type 3.7");
            // Typing 3.7 stores 3.7, but the label reads "3", so the label drops the fraction
            // rather than rounding to 4.
            Assert.Equal(3.7f, Options.GetValue(OptionType.MusicSound), 3);
            Assert.Equal("3", Get<Text>("UIMain/WindowSettings/Sound/MusicSound/Value/Label").text);
            Listener listener = Listen();
            // Clicking the row itself broadcasts OptionSave with the row's item, whose option type
            // is MusicSound.
            Play.Do("click UIMain/WindowSettings/Sound/MusicSound");
            Assert.Equal(OptionType.MusicSound, listener.Last(Message.OptionSave).Get<IItemOption>(0).OptionItemType);
            var dropdown = new GameObject("D").AddComponent<Dropdown>().gameObject.AddComponent<ItemOptionDropdown>();
            // The dropdown is built in code, so it needs an itemText assigned before Init.
            dropdown.GetComponent<Dropdown>().itemText = dropdown.gameObject.AddComponent<Text>();
            dropdown.Init(null, new List<object> { "Low", "High" }, 0, OptionType.Quality);
            // SetValue(5) is outside the two listed options; the stored value afterwards comes
            // from the dropdown's own value of 1 once OnValueChange runs.
            dropdown.SetValue(5);
            dropdown.GetComponent<Dropdown>().value = 1;
            dropdown.OnValueChange();
            Assert.Equal(1, Options.GetValue(OptionType.Quality));
            var toggle = new GameObject("T").AddComponent<Toggle>().gameObject.AddComponent<ItemOptionToggle>();
            toggle.Init(null, true, OptionType.FullScreen);
            // The toggle starts on through Init; SetValue(0) followed by OnValueChange stores 0
            // for FullScreen.
            toggle.SetValue(0);
            toggle.OnValueChange();
            Assert.Equal(0, Options.GetValue(OptionType.FullScreen));
        }

        /// <summary>
        /// Name of the clip on the Services AudioSource; the null-conditional gives null when no
        /// clip is assigned.
        /// </summary>
        private static string Played => Host.Find("Services").GetComponent<AudioSource>().clip?.name;

        [Fact]
        public void WindowShowHide()
        {
            StartBase();
            Listener listener = Listen();
            var store = Get<RectTransform>("UIMain/WindowStore(Clone)");
            Assert.False(store.gameObject.activeSelf);
            Assert.Null(Played);
            Play.Do("click UIMain/PanelMain(Clone)/Shop");
            Assert.True(store.gameObject.activeSelf);
            // Opening the store plays clip "3" and places the window at (0, 50) with its anchorMax
            // at (1, 1).
            Assert.Equal("3", Played);
            Assert.Equal(new Vector2(0, 50), store.anchoredPosition);
            Assert.Equal(Vector2.one, store.anchorMax);
            // Queues a request for the Order page. It must stay pending while Shop and then Base
            // are requested, and take effect two frames later.
            StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, false, Page.Order);
            Send(Message.RequestPage, Page.Shop);
            Assert.Equal(Page.Shop, Ui.CurrentPage);
            Send(Message.RequestPage, Page.Base);
            // Leaving the store for Base plays clip "4".
            Assert.Equal("4", Played);
            Host.Frames(2);
            Assert.Equal(Page.Order, Ui.CurrentPage);
            // No WindowOpened broadcast is expected for these switches.
            Assert.DoesNotContain(listener.Heard, h => h.message == Message.WindowOpened);
        }

        [Fact]
        public void WindowClose()
        {
            StartBase();
            Send(Message.RequestPage, Page.Shop);
            // Escape closes the store and returns to Base.
            Play.Do("key Escape");
            Assert.Equal(Page.Base, Ui.CurrentPage);
            Send(Message.RequestPage, Page.Shop);
            // Close(1) leaves the page on Shop at 0.5 seconds and on Base by 1.1 seconds, so
            // closing completes about a second later.
            Get<WindowStore>("UIMain/WindowStore(Clone)").Close(1);
            Host.Wait(0.5f);
            Assert.Equal(Page.Shop, Ui.CurrentPage);
            Host.Wait(0.6f);
            Assert.Equal(Page.Base, Ui.CurrentPage);
            Play.Start("mergegames");
            Play.Do("wait 1");
            // In the mergegames scene the main tutorial is still incomplete, and Escape must then
            // leave Settings open.
            Assert.False(ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main").IsCompleted);
            Send(Message.RequestPage, Page.Settings);
            Play.Do("key Escape");
            Assert.Equal(Page.Settings, Ui.CurrentPage);
        }

        [Fact]
        public void UIItemFactory()
        {
            Play.Start("common");
            // Creates a header under the UI with a localized title; with Page.None its header
            // button stays hidden.
            var header = UIItemType.ItemHeader.Create<ItemHeader>(Ui.transform, "window_shop_title", Page.None);
            Assert.Same(Ui.transform, header.transform.parent);
            Assert.Equal("SHOP", header.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.False(header.HeaderButton.gameObject.activeSelf);
            // The None item type and an unknown resource path both give null, and the factory has
            // its own ItemsFactory object in the scene.
            Assert.Null(UIItemType.None.Create(Ui.transform));
            Assert.Null(ItemsFactory.Instance.Create("UI/Common/PanelWarning", Ui.transform));
            Assert.NotNull(Host.Find("ItemsFactory"));
        }

        [Fact]
        public void PageBoundPanelAndHeader()
        {
            StartBase();
            Assert.True(Host.Find("UIMain/PanelMain(Clone)").activeSelf);
            Assert.Equal("SHOP", Get<TMPro.TextMeshProUGUI>("UIMain/PanelMain(Clone)/Header/ItemHeader(Clone)/Text").text);
            // The header button inside the main panel navigates to Shop, which also hides the main
            // panel.
            Play.Do("click UIMain/PanelMain(Clone)/Header/ItemHeader(Clone)/Button");
            Assert.Equal(Page.Shop, Ui.CurrentPage);
            Assert.False(Host.Find("UIMain/PanelMain(Clone)").activeSelf);
        }

        [Fact]
        public void LocalizedEntries()
        {
            Play.Start("common");
            Assert.Equal("SHOP", "window_shop_title".Translate());
            // A missing key translates to itself.
            Assert.Equal("no_such_key", "no_such_key".Translate());
            var item = new LocalizedItem("key", default(LocalizationType), new List<SystemLanguage> { SystemLanguage.English, SystemLanguage.Russian });
            // A new item with no values serializes to an empty dictionary.
            Assert.Empty(item.Serialize());
            item.Deserealize(new Dictionary<string, object> { ["EN"] = "Hi", ["DE"] = "Hallo" });
            // Deserializing keeps every entry, including DE, which is not among the item's
            // languages.
            Assert.Equal(new Dictionary<string, object> { ["EN"] = "Hi", ["DE"] = "Hallo" }, item.Serialize());
            // A language with no stored value yields placeholder text naming that language.
            Assert.Equal("TODO: Russian", item.GetValue(SystemLanguage.Russian).Value);
            Assert.Equal("x", new TranslatedValue(SystemLanguage.English, "x").Serialize()["EN"]);
        }

        [Fact]
        public void RadioToggles()
        {
            StartBase();
            Listener listener = Listen();
            Play.Do("click UIMain/PanelMain(Clone)/Skins/C");
            // Toggle C stores 2 under Skin and broadcasts SkinSet 2.
            Assert.Equal(2, PlayerPrefs.GetInt("Skin"));
            Assert.Equal(2, listener.Last(Message.SkinSet).Get<int>(0));
            // Select(7) is outside the toggles, and the latest SkinSet heard must still carry 2.
            Get<ToggleContainer>("UIMain/PanelMain(Clone)/Skins").Select(7);
            Assert.Equal(2, listener.Last(Message.SkinSet).Get<int>(0));
            Play.Restart("common");
            Send(Message.RequestPage, Page.Base);
            Host.Frames(2);
            // After a restart the stored skin re-selects toggle C once Base has had two frames.
            Assert.True(Get<Toggle>("UIMain/PanelMain(Clone)/Skins/C").isOn);
        }

        [Fact]
        public void PopUps()
        {
            Play.Start("common");
            GameObject simple = Host.Find("UIMain/PanelSimpleShow/Panel"), warning = Host.Find("UIMain/PanelWarning/Panel");
            // With a duration of 1, the panel is still up at 0.9 seconds and gone by 1.1 seconds.
            Send(Message.ShowSimplePanel, "Saved", false, 1);
            Host.Wait(0.9f);
            Assert.True(simple.activeSelf);
            Host.Wait(0.2f);
            Assert.False(simple.activeSelf);
            Send(Message.ShowSimplePanel, "Stay", false, 0);
            // A duration of 0 keeps the panel up even after 11 seconds; sending the flag true with
            // empty text hides it.
            Host.Wait(11);
            Assert.True(simple.activeSelf);
            Send(Message.ShowSimplePanel, "", true);
            Assert.False(simple.activeSelf);
            Send(Message.ShowWarning, "Low", 2);
            Host.Wait(1.5f);
            // A second warning restarts the 2-second timer. It is still showing 3 seconds after
            // the first warning (1.5 after the second) with the new text, and hidden at 2.1
            // seconds after the second.
            Send(Message.ShowWarning, "Lower", 2);
            Host.Wait(1.5f);
            Assert.True(warning.activeSelf);
            Assert.Equal("Lower", warning.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Host.Wait(0.6f);
            Assert.False(warning.activeSelf);
            // The warning window shows the message text at font size 30 and the named icon sprite;
            // Cancel hides it.
            Send(Message.Warning, new WarningMsg("Oops", "No coins", "coin"));
            Assert.Equal("No coins", Get<Text>("UIMain/WindowWarning/Text").text);
            Assert.Equal(30, Get<Text>("UIMain/WindowWarning/Text").fontSize);
            Assert.Equal("coin", Get<Image>("UIMain/WindowWarning/Icon").sprite.name);
            Play.Do("click UIMain/WindowWarning/Cancel");
            Assert.False(Host.Find("UIMain/WindowWarning").activeSelf);
        }

        [Fact]
        public void SafeAreaAndSmallWidgets()
        {
            Play.Start("common");
            Screen.height = 1920;
            Send(Message.RequestPage, Page.Base);
            Host.Frames(2);
            // With a 1920-pixel screen height the scaler on this UI object must hold a 0.9375
            // scale factor.
            Assert.Equal(0.9375f, Get<CanvasScaler>("UIMain/SafeArea(Clone)").scaleFactor);
            var caption = Get<TMPro.TextMeshProUGUI>("UIMain/PanelMain(Clone)/Caption");
            // The caption starts red and must turn white within 0.4 seconds.
            Assert.Equal(Color.red, caption.color);
            Host.Wait(0.4f);
            Assert.Equal(Color.white, caption.color);
            Send(Message.RequestPage, Page.Order);
            // On the Order page the store window shows Auto and hides Cancel.
            Assert.True(Host.Find("UIMain/WindowStore(Clone)/Auto").activeSelf);
            Assert.False(Host.Find("UIMain/WindowStore(Clone)/Cancel").activeSelf);
            var view = new DataView();
            // Gives the view two text fields through its dataTexts field; after Set, the Title
            // field must show "3", the rank value, as text.
            Prefabs.Set(view, "dataTexts", new List<TMPro.TextMeshProUGUI> { caption, Get<TMPro.TextMeshProUGUI>("UIMain/DelPageSwitcher(Clone)/Title") });
            view.Set(new Dictionary<string, object> { ["login"] = "bob", ["rank"] = 3 });
            Assert.Equal("3", Get<TMPro.TextMeshProUGUI>("UIMain/DelPageSwitcher(Clone)/Title").text);
        }

        [Fact]
        public void BoolSettingToggle()
        {
            StartBase();
            Listener listener = Listen();
            Assert.True(Get<Toggle>("UIMain/PanelMain(Clone)/Sound").isOn);
            Play.Do("click UIMain/PanelMain(Clone)/Sound");
            Assert.False(ReferenceType.Bools.GetData<DataBool>("bools.settings.sound").Value);
            // Turning sound off flips the stored bool, switches the sprite to SoundOff and
            // broadcasts SoundRequest(false).
            Assert.Equal("SoundOff", Get<Image>("UIMain/PanelMain(Clone)/Sound").sprite.name);
            Assert.False(listener.Last(Message.SoundRequest).Get<bool>(0));
            Assert.Equal(1, Get<Slider>("UIMain/PanelMain(Clone)/Music").value);
            Play.Do("click UIMain/PanelMain(Clone)/Music");
            // Clicking the music slider drops it from 1 to 0 and clears the music bool.
            Assert.Equal(0, Get<Slider>("UIMain/PanelMain(Clone)/Music").value);
            Assert.False(ReferenceType.Bools.GetData<DataBool>("bools.settings.music").Value);
            Play.Do("wait 11");
            Play.Restart("common");
            Play.Do("wait 0.5");
            // After the wait and a restart, the sound toggle comes back off.
            Assert.False(Get<Toggle>("UIMain/PanelMain(Clone)/Sound").isOn);
        }

        [Fact]
        public void Music()
        {
            StartBase();
            Play.Do("wait 0.5");
            AudioSource menu = Get<AudioSource>("Music/Menu"), battle = Get<AudioSource>("Music/Battle");
            Assert.True(menu.isPlaying);
            // The menu track plays clip "1" at full volume on Base.
            Assert.Equal("1", menu.clip.name);
            Assert.Equal(1, menu.volume);
            Send(Message.RequestPage, Page.Battle);
            Play.Do("wait 1");
            // One second into Battle the menu track is partway through a fade while the battle
            // track plays at full volume.
            Assert.InRange(menu.volume, 0.1f, 0.9f);
            Assert.True(battle.isPlaying);
            Assert.Equal(1, battle.volume);
            // A repeated Battle request must not disturb the battle track's volume.
            Send(Message.RequestPage, Page.Battle);
            Assert.Equal(1, battle.volume);
            Play.Do("wait 1.1");
            // By 2.1 seconds after the switch the menu track has stopped.
            Assert.False(menu.isPlaying);
            ReferenceType.Bools.GetData<DataBool>("bools.settings.music").Set(false);
            // Clearing the music bool deactivates the battle track's object.
            Assert.False(battle.gameObject.activeSelf);
        }

        [Fact]
        public void MergeMusicFollowsSpeedBoost()
        {
            Play.Start("mergegames");
            Play.Do("wait 1");
            Play.Do("click UIMain/WindowPrivatePolicy/Agree");
            Assert.True(Get<AudioSource>("Music/Slow").isPlaying);
            Play.Do("click UIMain/Bonuses(Clone)/SpeedBoost");
            Play.Do("click UIMain/WindowSpeedBoost(Clone)/Ads");
            Play.Do("wait 3");
            // After the speed boost is taken through Ads, the fast track plays at volume 1 and the
            // slow track is silent by 3 seconds.
            Assert.Equal((true, 0f, 1f), (Get<AudioSource>("Music/Fast").isPlaying, Get<AudioSource>("Music/Slow").volume, Get<AudioSource>("Music/Fast").volume));
        }

        [Fact]
        public void LoadingAndConsent()
        {
            Play.Start("common");
            Host.Frames(2);
            Slider slider = Get<Slider>("UIMain/WindowLoadingScreen(Clone)/Slider");
            // Two frames in, the loading bar is partly filled.
            Assert.InRange(slider.value, 0.1f, 0.9f);
            // The percent label shows value * 100 truncated to an int; a value of 0.456 would show
            // "45".
            Assert.Equal(((int)(slider.value * 100)).ToString(), Get<TMPro.TextMeshProUGUI>("UIMain/WindowLoadingScreen(Clone)/Percent").text);
            Play.Do("wait 0.5");
            Assert.Equal(Page.PrivatePolicy, Ui.CurrentPage);
            // When the consent page appears, loading reads "100".
            Assert.Equal("100", Get<TMPro.TextMeshProUGUI>("UIMain/WindowLoadingScreen(Clone)/Percent").text);
            Play.Do("click UIMain/WindowPrivatePolicy/Agree");
            Assert.Equal(Page.Base, Ui.CurrentPage);
            Assert.True(ReferenceType.Bools.GetData<DataBool>("bools.privacyPolicy").Value);
            Play.Do("wait 10");
            Play.Restart("common");
            Play.Do("wait 0.5");
            // Agreeing stores bools.privacyPolicy, and after the wait and a restart the UI goes
            // straight to Base.
            Assert.Equal(Page.Base, Ui.CurrentPage);
        }

        [Fact]
        public void PrivacyWindow()
        {
            Play.Start("common");
            Play.Do("wait 0.5");
            Listener listener = Listen();
            Play.Do("click UIMain/WindowPrivatePolicy/Policy");
            // The Policy button opens exactly one link, and Agree broadcasts PrivatePolicyAgreed.
            Assert.Equal("https://docs.google.com/document/d/EXAMPLE_DOCUMENT_ID/edit", Host.OpenedUrls.Single());
            Play.Do("click UIMain/WindowPrivatePolicy/Agree");
            Assert.Contains(listener.Heard, h => h.message == Message.PrivatePolicyAgreed);
        }

        [Fact]
        public void RateUsPrompt()
        {
            StartBase();
            // A 60-second requirement built from a dictionary that names the time resource it
            // reads.
            var time = new RequirementTimeResource(new Dictionary<string, object> { ["timeResource"] = "resources.time.daily", ["seconds"] = 60L, ["label"] = "" });
            var helper = new RateUsHelperBase();
            // Injects the requirement into the helper's refRateUsTime field before the helpers are
            // initialised.
            Prefabs.Set(helper, "refRateUsTime", time);
            IPayer payer = StaticType.ProfileCommon.Instance<IProfileCommon>();
            // Zeroes the time resource first, so the Init calls below must leave it with time
            // remaining.
            time.DataResource.Set(0L);
            new RateUsHelperHero().Init(payer);
            helper.Init(payer);
            Assert.True(time.Left > 0);
            helper.Init(payer);
            Play.Do("click UIMain/PanelMain(Clone)/Shop");
            Play.Do("click UIMain/WindowStore(Clone)/Close");
            Play.Do("wait 0.1");
            // Closing the store then brings up RateUs by itself within 0.1 seconds.
            Assert.Equal(Page.RateUs, Ui.CurrentPage);
            Play.Do("click UIMain/WindowRateUs/Ok");
            Play.Do("wait 0.1");
            // With no star chosen, Ok leaves the rating window open.
            Assert.Equal(Page.RateUs, Ui.CurrentPage);
        }

        [Fact]
        public void RateUsWindow()
        {
            StartBase();
            Listener listener = Listen();
            Send(Message.RequestPage, Page.RateUs);
            // The stars start unlit.
            Assert.False(Get<Image>("UIMain/WindowRateUs/Stars/1").enabled);
            Play.Do("click UIMain/WindowRateUs/Stars/4");
            Play.Do("click UIMain/WindowRateUs/Ok");
            Play.Do("wait 0.1");
            // Four stars with Ok broadcasts Rate 4, plays clip "12", returns to Base, sets
            // bools.rateUs and opens no link.
            Assert.Equal(4, listener.Last(Message.Rate).Get<int>(0));
            Assert.Equal("12", Played);
            Assert.Equal(Page.Base, Ui.CurrentPage);
            Assert.True(ReferenceType.Bools.GetData<DataBool>("bools.rateUs").Value);
            Assert.Empty(Host.OpenedUrls);
            Send(Message.RequestPage, Page.RateUs);
            Play.Do("click UIMain/WindowRateUs/Stars/5");
            Play.Do("click UIMain/WindowRateUs/Ok");
            Play.Do("wait 0.1");
            // Five stars with Ok opens a link.
            Assert.Contains("https://itunes.apple.com/us/app/example-game", Host.OpenedUrls);
        }

        [Fact]
        public void CurrencyCounterAndResourceBar()
        {
            StartBase();
            const string gold = "UIMain/PanelPlayer(Clone)/ItemResource [resources.gold]";
            Assert.Equal("100", Get<TMPro.TextMeshProUGUI>(gold + "/Value").text);
            // Gold shows 100 and hides its Plus button.
            Assert.False(Host.Find(gold + "/Plus").activeSelf);
            ReferenceType.Resources.GetData<DataResource>("resources.gold").Set(2500000L);
            // 2,500,000 is shown as "2,500k": thousands, with a thousands separator.
            Assert.Equal("2,500k", Get<TMPro.TextMeshProUGUI>(gold + "/Value").text);
            Play.Do("click UIMain/PanelPlayer(Clone)/ItemResource [resources.gems]/Plus");
            // The gems Plus button opens GemShop and plays clip "11".
            Assert.Equal(Page.GemShop, Ui.CurrentPage);
            Assert.Equal("11", Played);
            PanelPlayer.Instance.Set(new List<string> { "resources.gems" });
            // Restricting the panel to gems hides the gold item until the next Base page request
            // shows it again.
            Assert.False(Host.Find(gold).activeSelf);
            Send(Message.RequestPage, Page.Base);
            Assert.True(Host.Find(gold).activeSelf);
            PanelPlayer.Instance.Set(null);
            // Set(null) must leave the player panel with exactly 2 children.
            Assert.Equal(2, Host.Find("UIMain/PanelPlayer(Clone)").transform.childCount);
        }

        [Fact]
        public void BootFlowUI()
        {
            Play.Start("mergegames");
            Host.Frames(2);
            Assert.InRange(Get<Slider>("UIMain/WindowLoadingScreen(Clone)/Slider").value, 0.01f, 0.99f);
            Play.Do("wait 1");
            Assert.Equal(Page.PrivatePolicy, Ui.CurrentPage);
            Play.Do("click UIMain/WindowPrivatePolicy/Agree");
            Assert.Equal(Page.Base, Ui.CurrentPage);
            // Agreeing in the mergegames scene stores "yes" in strings.privatePolicy rather than a
            // bool.
            Assert.Equal("yes", ReferenceType.Strings.GetData<DataString>("strings.privatePolicy").Value);
        }

        [Fact]
        public void PageSwitchWidgets()
        {
            StartBase();
            Listener listener = Listen();
            Play.Do("click UIMain/PanelMain(Clone)/ToBattle");
            // The click disables ToBattle and broadcasts ToBattle with the mode and true; the
            // switcher is hidden.
            Assert.False(Get<Button>("UIMain/PanelMain(Clone)/ToBattle").interactable);
            Assert.Equal(new object[] { GameMode.TeamDeathmatch, true }, listener.Last(Message.ToBattle));
            Assert.False(Host.Find("UIMain/DelPageSwitcher(Clone)").activeSelf);
            Send(Message.RequestPage, Page.Base);
            // Returning to Base re-enables the button and shows the switcher again.
            Assert.True(Get<Button>("UIMain/PanelMain(Clone)/ToBattle").interactable);
            Assert.True(Host.Find("UIMain/DelPageSwitcher(Clone)").activeSelf);
            Get<ButtonToBattle>("UIMain/PanelMain(Clone)/ToBattle").ToBattle(4);
            // ToBattle(4) puts 4 in front of the same two parameters.
            Assert.Equal(new object[] { 4, GameMode.TeamDeathmatch, true }, listener.Last(Message.ToBattle));
            Send(Message.RequestPage, Page.Base);
            Send(Message.ToGameMode);
            // Requesting the game mode page hides the switcher.
            Assert.False(Host.Find("UIMain/DelPageSwitcher(Clone)").activeSelf);
        }
    }
}
