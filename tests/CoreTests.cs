/*
 * Exercises the shared core of the game through the Play and Host harness. Each test either checks
 * a pure helper directly or starts a named setup with Play.Start, drives it with Play.Do commands
 * such as waits, clicks, keys and holds, and then checks service state, published messages or log
 * lines. Listener subscribes to a service through its StaticType and records every Reaction call
 * with its arguments, so a test can read back the messages a service published, in order. Log
 * takes over Unity's global log handler so errors become lines the test can search. Tests that
 * read loaded profile or page state wait one second after starting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Records the messages that a service sends it.</summary>
    internal class Listener : ISubscriber
    {
        /// <summary>
        /// Messages in the order Reaction received them; Parameters holds the argument array at the
        /// same index, so Heard[i] and Parameters[i] always describe one call.
        /// </summary>
        public readonly List<Message> Heard = new List<Message>();
        public readonly List<object[]> Parameters = new List<object[]>();
        public string Description => "listener";
        public void Reaction(Message message, params object[] parameters) { Heard.Add(message); Parameters.Add(parameters); }
        /// <summary>
        /// Registers the new listener before returning it, so only messages sent after this call
        /// are recorded; anything the service published earlier is not seen.
        /// </summary>
        public static Listener On(StaticType type) { var l = new Listener(); type.AddSubscriber(l); return l; }
    }

    /// <summary>Keeps the game's log lines.</summary>
    internal class Log : ILogHandler
    {
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Replaces Unity's global logger handler and never puts the old one back, so all later
        /// Debug output in the test lands in Lines; a second Catch simply takes over from the
        /// first.
        /// </summary>
        public static Log Catch() { var log = new Log(); Debug.unityLogger.logHandler = log; return log; }
        /// <summary>
        /// Each line is the log type name, a colon, a space and the formatted text, which is why
        /// tests match prefixes such as "Error: ".
        /// </summary>
        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args) => Lines.Add(logType + ": " + string.Format(format, args));
        /// <summary>
        /// Exceptions are kept as their message only, under an "Exception: " prefix, with the stack
        /// trace dropped.
        /// </summary>
        public void LogException(Exception exception, UnityEngine.Object context) => Lines.Add("Exception: " + exception.Message);
    }

    public class CoreTests
    {
        /// <summary>
        /// Reads a component from the object found at "Services", so it only works after Play.Start
        /// has built that scene object.
        /// </summary>
        private static T Service<T>() where T : Component => Host.Find("Services").GetComponent<T>();

        [Fact]
        public void ServiceLookupAndMessageBus()
        {
            // The common setup has a GameManager service but no Exploder, and the two Exists
            // checks depend on exactly that.
            Play.Start("common");
            Assert.True(StaticType.GameManager.Exists());
            Assert.False(StaticType.Exploder.Exists());
            var listener = Listener.On(StaticType.GameManager);
            // The listener is attached first because SetCurrent(null) publishes Choose at once,
            // with two parameters, to the game manager's subscribers.
            StaticType.GameManager.Instance<IGameManager>().SetCurrent(null);
            Assert.Equal(Message.Choose, listener.Heard[0]);
            Assert.Equal(2, listener.Parameters[0].Length);
        }

        [Fact]
        public void TypedArgumentRead()
        {
            // Get<T>(n) counts only the elements of type T: for strings "a" is index 0 and "b"
            // index 1, the null and enum values are skipped, and with no bool in the array
            // Get<bool>() yields false, the default.
            object[] parameters = { null, ButtonKey.Cancel, "a", ButtonMode.Up, "b" };
            Assert.Equal(ButtonKey.Cancel, parameters.Get<ButtonKey>(0));
            Assert.Equal(ButtonMode.Up, parameters.Get<ButtonMode>(0));
            Assert.Equal("b", parameters.Get<string>(1));
            Assert.False(parameters.Get<bool>());
        }

        [Fact]
        public void ProfileAndConfigLookup()
        {
            Play.Start("common");
            // The one-second wait lets the setup load its profile tables before the reads below.
            Play.Do("wait 1");
            // Data entries are read by id: gold starts at 100, the gems reference has default 10,
            // and the data list has one entry per reference item.
            Assert.Equal(100, ReferenceType.Resources.GetData<DataResource>("resources.gold").Value);
            Assert.Equal(ReferenceType.Resources.GetRefs<ReferenceResources>().Items.Count, ReferenceType.Resources.GetDatas<DataResources>().Items.Count);
            Assert.Equal(10, ReferenceType.Resources.GetRef<ReferenceResource>("resources.gems").DefaultValue);
            // Asking the Resources table for a collection type it does not hold returns null
            // instead of throwing.
            Assert.Null(ReferenceType.Resources.GetRefs<ReferenceLongs>());
        }

        [Fact]
        public void ClockLanguageCodesAndDictionaryReads()
        {
            Play.Start("common");
            // CurrentTime is Unix seconds and must lie within two seconds of the system UTC clock;
            // a second call straight after returns the same value.
            double now = ExtensionsBase.CurrentTime();
            Assert.InRange(now - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
            Assert.Equal(now, ExtensionsBase.CurrentTime());
            // Language codes map both ways: Spanish gives "ES-EU", "PT-EU" gives Portuguese,
            // Swedish survives a round trip, and an unknown code such as "xx" falls back to
            // Afrikaans.
            Assert.Equal("ES-EU", SystemLanguage.Spanish.ToSmall());
            Assert.Equal(SystemLanguage.Portuguese, "PT-EU".ToLanguage());
            Assert.Equal(SystemLanguage.Swedish, SystemLanguage.Swedish.ToSmall().ToLanguage());
            Assert.Equal(SystemLanguage.Afrikaans, "xx".ToLanguage());
            // The log is caught before Extract so that the conversion error it writes can be
            // checked.
            var log = Log.Catch();
            var data = new Dictionary<string, object> { ["page"] = "gemshop", ["count"] = 3L };
            // Extract turns the lowercase "gemshop" into Page.GemShop, but a long stored under
            // "count" is not converted to int: it returns 0 and logs an error starting "Can't
            // convert 'count'".
            Assert.Equal(Page.GemShop, data.Extract<Page>("page"));
            Assert.Equal(0, data.Extract<int>("count"));
            Assert.Contains(log.Lines, l => l.StartsWith("Error: Can't convert 'count'"));
        }

        [Fact]
        public void NumberAndTimeFormatting()
        {
            // ToFormatNumber groups with commas and shortens with a suffix, dropping the
            // remainder: 1,000,000 gives "1,000k", 1,234,567 gives "1,234k" (the 567 is lost), and
            // 12,345,678,901 gives "12,345m".
            Assert.Equal("1,000k", 1000000d.ToFormatNumber());
            Assert.Equal("1,234k", 1234567d.ToFormatNumber());
            Assert.Equal("12,345m", 12345678901L.ToFormatNumber());
            // FormatNumber groups digits with spaces, while ToFormatNumberSimple leaves 400 as it
            // is and writes 5000 as "5,000".
            Assert.Equal("1 005 000", 1005000L.FormatNumber());
            Assert.Equal(("400", "5,000"), (400d.ToFormatNumberSimple(), 5000d.ToFormatNumberSimple()));
            // ToTime on an int gives hh:mm:ss (3725 s is 1 h 2 min 5 s), while the float overload
            // gives mm:ss only, with 125.5 s shown as "02:05" and the half second dropped.
            Assert.Equal("01:02:05", 3725.ToTime());
            Assert.Equal("02:05", 125.5f.ToTime());
            // Round(2) keeps two significant digits for an int (1234 becomes 1200) but two
            // decimals for a float (1.2345 becomes 1.23).
            Assert.Equal(1200, 1234.Round(2));
            Assert.Equal(1.23f, 1.2345f.Round(2));
            // ToHex writes only the RGB channels, with 0.5 coming out as 7F, so alpha is not part
            // of the string.
            Assert.Equal("#FF7F00", new Color(1f, 0.5f, 0f).ToHex());
            Assert.Equal("07:05:09", new DateTime(2020, 1, 1, 7, 5, 9).GetTimeString());
        }

        [Fact]
        public void TextRandomPickAndTransforms()
        {
            Play.Start("common");
            // The format string is semicolon-separated key:value pairs. Color wraps the text
            // innermost, then size, then the styles, and of the listed styles the last one, i,
            // ends up outermost.
            Assert.Equal("<i><b><size=20><color=red>x</color></size></b></i>", "x".FormatString("color:red;size:20;style:b,i"));
            // A key with no translation comes back unchanged.
            Assert.Equal("label_level", "label_level".Translate());
            // Two weights for three elements: the missing weight is appended as 10, as the list
            // shows afterwards, and with the other two at zero "c" is the only element that can be
            // picked.
            var weights = new List<int> { 0, 0 };
            Assert.Equal("c", new List<string> { "a", "b", "c" }.RandomWeightElement(weights));
            Assert.Equal(new List<int> { 0, 0, 10 }, weights);
            // Root > Middle > Deep is built so that FindRecursively has to look below a direct
            // child to find Deep.
            var root = new GameObject("Root");
            var deep = new GameObject("Deep");
            deep.transform.SetParent(new GameObject("Middle").transform);
            deep.transform.parent.SetParent(root.transform);
            Assert.Same(deep.transform, root.transform.FindRecursively("Deep"));
            // SetLayer reaches the whole hierarchy, including the grandchild.
            root.SetLayer(5);
            Assert.Equal(5, deep.layer);
            // The second GetOrAdd call returns the component the first one added instead of adding
            // another.
            Assert.Same(root.GetOrAdd<AudioSource>(), root.GetOrAdd<AudioSource>());
            root.transform.localScale = Vector3.one * 2;
            var item = new GameObject("Item").transform;
            // With root scaled by 2, this SetParent overload places the item at local (1,0,0),
            // which is world x = 2, and the item keeps a local scale of one.
            item.SetParent(root.transform, new Vector3(1, 0, 0), new Vector3(0, 90, 0));
            Assert.Equal(Vector3.one, item.localScale);
            Assert.Equal(new Vector3(2, 0, 0), item.position);
        }

        [Fact]
        public void SlotFolderMappingAndItemCreation()
        {
            Play.Start("common");
            // Customize types and weapon slots convert both ways (Head gives Helmet, Legs goes to
            // a slot and back to Pants), and shop item types give folder names ending in a slash.
            Assert.Equal(WeaponSlot.Helmet, CustomizeType.Head.ToSlot());
            Assert.Equal(CustomizeType.Pants, CustomizeType.Legs.ToSlot().ToType());
            Assert.Equal("Body/", ItemShopType.ItemVest.GetTypeName());
            Assert.Equal("Hat/", ItemShopType.ItemHelmet.GetTypeName());
            // Set writes PlayerPrefs under the key's name, "Version", and Get reads it back with 0
            // as the fallback.
            SaveKey.Version.Set(7);
            Assert.Equal(7, PlayerPrefs.GetInt("Version"));
            Assert.Equal(7, SaveKey.Version.Get(0));
            var root = new GameObject("Root").transform;
            // Create builds the header under the given parent from a translation key and a page.
            var header = UIItemType.ItemHeader.Create<CyreLor.UI.ItemHeader>(root, "window_shop_title", Page.Main);
            Assert.Same(root, header.transform.parent);
        }

        /// <summary>
        /// A minimal subclass that exposes the protected Payer so the test can see what it resolves
        /// to.
        /// </summary>
        private class Payered : MonoBehaviourBase
        {
            public IPayer Current => Payer;
        }

        [Fact]
        public void LazyServicesForMonoBehaviours()
        {
            Play.Start("common");
            var item = new GameObject("Item").AddComponent<Payered>();
            // Payer on a freshly added component is the ProfileCommon service instance, with
            // nothing assigned by hand.
            Assert.Same(StaticType.ProfileCommon.Instance(), item.Current);
        }

        [Fact]
        public void PlainClassSingletonBase()
        {
            Play.Start("common");
            // A StaticPattern made with new is not a registered service until SaveInstance; after
            // that, subscribers added through its StaticType receive what Event sends.
            var pattern = new StaticPattern();
            Assert.False(StaticType.StaticPattern.Exists());
            pattern.SaveInstance();
            var listener = Listener.On(StaticType.StaticPattern);
            pattern.Event(Message.Exit);
            Assert.Equal(new[] { Message.Exit }, listener.Heard);
        }

        [Fact]
        public void DeferredPageQueue()
        {
            Play.Start("common");
            Play.Do("wait 1");
            // Three SetPage entries are queued: Shop and Settings with false, then Shop with true.
            // Nothing changes at once; after 0.1 s Shop is current. Removing the Shop entries
            // still queued and calling SendFromQueue then delivers Settings, which was still
            // waiting.
            var queue = StaticType.EventsQueue.Instance<IEventsQueue>();
            var handler = Service<GameStateHandler>();
            queue.AddToQueue(StaticType.GameStateHandler, Message.SetPage, false, Page.Shop);
            queue.AddToQueue(StaticType.GameStateHandler, Message.SetPage, false, Page.Settings);
            queue.AddToQueue(StaticType.GameStateHandler, Message.SetPage, true, Page.Shop);
            Assert.NotEqual(Page.Shop, handler.CurrentPage);
            Play.Do("wait 0.1");
            Assert.Equal(Page.Shop, handler.CurrentPage);
            queue.RemoveFromQueue(Page.Shop);
            queue.SendFromQueue();
            Play.Do("wait 0.1");
            Assert.Equal(Page.Settings, handler.CurrentPage);
        }

        /// <summary>
        /// An endless coroutine that bumps its counter once per frame; it only ends when the runner
        /// stops it.
        /// </summary>
        private static IEnumerator Count(List<int> counts, int index)
        {
            while (true)
            {
                counts[index]++;
                yield return null;
            }
        }

        [Fact]
        public void SharedCoroutineRunner()
        {
            Play.Start("common");
            // Both coroutines are started for the same sender. Starting the second freezes the
            // first one's count, and StopStaticCoroutine for that sender freezes the second, so
            // starting a new coroutine for a sender ends the one before it.
            var coroutines = StaticType.Coroutines.Instance<ICoroutines>();
            var counts = new List<int> { 0, 0 };
            var sender = new object();
            coroutines.StartStaticCoroutine(sender, Count(counts, 0));
            Play.Do("wait 0.1");
            coroutines.StartStaticCoroutine(sender, Count(counts, 1));
            int first = counts[0];
            Play.Do("wait 0.1");
            Assert.Equal(first, counts[0]);
            coroutines.StopStaticCoroutine(sender);
            int second = counts[1];
            Play.Do("wait 0.1");
            Assert.Equal(second, counts[1]);
        }

        [Fact]
        public void DeviceKeyValueSaves()
        {
            Play.Start("common");
            // Saves.Get returns the fallback 3 until PlayerPrefs holds a value under "Slot".
            Assert.Equal(3, Saves.Get(SaveKey.Slot, 3));
            PlayerPrefs.SetInt("Slot", 8);
            Assert.Equal(8, Saves.Get(SaveKey.Slot, 3));
            // SetDepth nests one save key under another: the value 2 is stored under
            // "ItemShop_5_Status", the outer key and id followed by the inner key.
            var item = new SaveInt(SaveKey.ItemShop, 5);
            item.SetDepth(new SaveInt(SaveKey.Status, 2));
            item.Save();
            // PlayerPrefs survive a restart into another game, so both the nested value and the
            // slot are still there.
            Play.Restart("mergegames");
            Assert.Equal(2, PlayerPrefs.GetInt("ItemShop_5_Status"));
            Assert.Equal(8, Saves.Get(SaveKey.Slot, 3));
        }

        [Fact]
        public void JsonDataFiles()
        {
            Play.Start("common");
            var parcer = StaticType.JsonParcer.Instance<IJsonParcer>();
            // SaveData writes JSON to DataPath/assetbundles/<bundle>/json/<bundle in
            // lowercase>/<name>.json, and GetData reads the same file back.
            var relation = new PageRelationship { CurrentPage = Page.Shop, PreviousPage = Page.Base };
            parcer.SaveData(relation, AssetBundleType.PickUps, "shop");
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Play.DataPath, "assetbundles", "PickUps", "json", "pickups", "shop.json")));
            Assert.Equal(Page.Base, parcer.GetData<PageRelationship>(AssetBundleType.PickUps, "shop").PreviousPage);
            var log = Log.Catch();
            // A missing file is reported in the log as "DOES NOT EXIST!" and the test carries on
            // without an exception.
            parcer.GetData<PageRelationship>(AssetBundleType.PickUps, "none");
            Assert.Contains(log.Lines, l => l.Contains("none.json' - DOES NOT EXIST!"));
        }

        [Fact]
        public void DeveloperOverlay()
        {
            Play.Start("common");
            Play.Do("wait 1");
            // show prints the overlay's fields as name followed by a quoted value, and the overlay
            // has set the target frame rate to 60.
            string shown = Play.Do("show DevelopmentInfo");
            Assert.Contains("Version \"0.01.00221\"", shown);
            Assert.Contains("FPS \"50.00\"", shown);
            Assert.Contains("CPU \"Stand-in CPU x4 2400MHz\"", shown);
            Assert.Equal(60, Application.targetFrameRate);
            var info = Host.Find("DevelopmentInfo").GetComponent<DevelopmentInfo>();
            Assert.Equal(PlatformType.Standalone, info.PlatformType);
            // Releasing F8 removes Version from the overlay's private infos list, which is read by
            // name through Prefabs.Get.
            info.Reaction(Message.ButtonPressed, ButtonKey.F8, ButtonMode.Up);
            Assert.DoesNotContain(DevelopmentInfoType.Version, Prefabs.Get<List<DevelopmentInfoType>>(info, "infos"));
        }

        [Fact]
        public void LifetimePlatformFilterLogColourVolume()
        {
            // The shooter's on-screen fire button is for mobiles only; the overlay outlives a level load.
            Play.Start("shooter");
            // On the standalone platform the shooter's Fire object starts inactive.
            Assert.False(Host.Find("Battle/Fire").activeSelf);
            // An object created before LoadScene is gone afterwards, while DevelopmentInfo
            // remains.
            new GameObject("Dropped");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            Play.Do("wait 0.1");
            Assert.NotNull(Host.Find("DevelopmentInfo"));
            Assert.Null(Host.Find("Dropped"));
            var log = Log.Catch();
            // Each bracketed word is wrapped in the next color in order; with one color for two
            // brackets, the second message is logged as written.
            ColoredDebug.Log("a [b] c [d]", null, "red", "blue");
            ColoredDebug.Log("[x] [y]", null, "red");
            Assert.Equal("Log: a <color=red>b</color> c <color=blue>d</color>", log.Lines[0]);
            Assert.Equal("Log: [x] [y]", log.Lines[2]);
            var container = new GameObject("Audio").AddComponent<AudioSourceContainer>();
            container.AudioSources.Add(container.gameObject.AddComponent<AudioSource>());
            // SetVolume writes the volume to every source in the container's AudioSources list.
            container.SetVolume(0.3f);
            Assert.Equal(0.3f, container.AudioSources[0].volume);
        }

        [Fact]
        public void PageStateAndCursorLock()
        {
            Play.Start("common");
            Play.Do("wait 1");
            var heard = Listener.On(StaticType.GameStateHandler);
            // The Battle, ExitMenu and Base requests send LockCursor with true, false and true;
            // Respawn with true then sends an Annoncement carrying the translated "iSpawn".
            // CurrentPage ends on Base with ExitMenu as LastPage.
            StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
            StaticType.UI.Reaction(Message.RequestPage, Page.ExitMenu);
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Service<GameStateHandler>().Reaction(Message.Respawn, true);
            Assert.Equal(new[] { Message.LockCursor, Message.LockCursor, Message.LockCursor, Message.Annoncement }, heard.Heard);
            Assert.Equal(new object[] { true, false, true, "iSpawn".Translate() }, heard.Parameters.ConvertAll(p => p[0]));
            Assert.Equal((Page.Base, Page.ExitMenu), (Service<GameStateHandler>().CurrentPage, Service<GameStateHandler>().LastPage));
        }

        [Fact]
        public void BackTabTableAndQuit()
        {
            Play.Start("common");
            Play.Do("wait 1");
            Play.Agree();
            var handler = Service<GameStateHandler>();
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            StaticType.UI.Reaction(Message.RequestPage, Page.Settings);
            var heard = Listener.On(StaticType.GameStateHandler);
            // Cancel pressed while Settings is open sends CancelPage for Settings and returns to
            // Base, the page before it.
            handler.Reaction(Message.Button, ButtonKey.Cancel, ButtonMode.Down);
            Assert.Equal((Message.CancelPage, Page.Settings), (heard.Heard[0], heard.Parameters[0][0]));
            Assert.Equal(Page.Base, handler.CurrentPage);
            // After LightItems, a Tab press outside battle ends with ShowDropedItem.
            handler.Reaction(Message.Button, ButtonKey.LightItems, ButtonMode.Down);
            handler.Reaction(Message.Button, ButtonKey.Tab, ButtonMode.Down);
            Assert.Equal(Message.ShowDropedItem, heard.Heard[^1]);
            StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
            heard.Heard.Clear();
            // In battle, Tab down and Tab up each send Result. The two ApplyWindowApply calls then
            // add LockCursor, two Disconnects and finally Exit, the last coming from the call with
            // Page.None.
            handler.Reaction(Message.Button, ButtonKey.Tab, ButtonMode.Down);
            handler.Reaction(Message.Button, ButtonKey.Tab, ButtonMode.Up);
            handler.Reaction(Message.ApplyWindowApply, true, Page.Base);
            handler.Reaction(Message.ApplyWindowApply, true, Page.None);
            Assert.Equal(new[] { Message.Result, Message.Result, Message.LockCursor, Message.Disconnect, Message.Disconnect, Message.Exit }, heard.Heard);
        }

        [Fact]
        public void CancelKeyGoesBackInTheShooter()
        {
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            // Escape from the shop sends CancelPage for Shop and then SetPage for Base.
            Play.Do("click UIMain/PanelMain(Clone)/Shop");
            var heard = Listener.On(StaticType.GameStateHandler);
            Play.Do("key Escape");
            Assert.Equal((Message.CancelPage, Page.Shop), (heard.Heard[0], heard.Parameters[0][0]));
            Assert.Equal((Message.SetPage, Page.Base), (heard.Heard[1], heard.Parameters[1][0]));
        }

        [Fact]
        public void LevelLoadRequest()
        {
            Play.Start("shooter");
            var logic = Service<GameOrderLogic>();
            // The scene manager is the order logic's only subscriber at start. ToBattle sent
            // straight to the logic with a level name forwards nothing, but ToBattle routed
            // through the UI reaches the added listener as LoadLevelRequest.
            Assert.Equal(new[] { StaticType.SceneManager.Instance() }, logic.Subscribers);
            var sceneManager = new Listener();
            logic.AddSubscriber(sceneManager);
            logic.Reaction(Message.ToBattle, "Arena", GameMode.Deathmatch, true);
            Assert.Empty(sceneManager.Heard);
            StaticType.UI.Reaction(Message.ToBattle, GameMode.Deathmatch, true);
            Assert.Equal(new[] { Message.LoadLevelRequest }, sceneManager.Heard);
        }

        [Fact]
        public void CursorShowAndLock()
        {
            Play.Start("common");
            Play.Do("wait 1");
            StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
            // Battle hides the cursor and locks it; Base shows it and confines it to the window.
            Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Assert.Equal((true, CursorLockMode.Confined), (Cursor.visible, Cursor.lockState));
            // In battle the cursor key shows the cursor while it is down.
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            Play.Do("click UIMain/PanelMain(Clone)/ToBattle");
            Play.Do("wait 1");
            // Holding the Cursor key in battle shows and confines the cursor, and releasing it
            // hides and locks it again.
            Play.Do("hold Cursor");
            Play.Do("wait 0.1");
            Assert.Equal((true, CursorLockMode.Confined), (Cursor.visible, Cursor.lockState));
            Play.Do("release Cursor");
            Play.Do("wait 0.1");
            Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        }
    }
}
