/*
 * UI tests that drive the merge game through the scripted player in Play and check tutorial
 * progress, feature unlocks, the leaderboard, quests, experience, the career window and the
 * congratulation windows. Each test begins with Start, acts through clicks, drags and UI messages,
 * then asserts on scene objects and on the shared static reference data reached through
 * ReferenceType. The small helpers turn hierarchy paths under UIMain into text, activity and
 * sprite reads. Several tests wait, restart the scene and assert again, to check which values
 * carry over a restart and which are reset.
 */
using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.QUESTS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test runs against the same static reference data, so each one calls Start or
    /// Play.Start first and sets up any extra state itself.
    /// </summary>
    public class MergeProgressTests
    {
        /// <summary>
        /// Path prefixes of the panels the tests inspect; Find resolves each full path against the
        /// loaded UI.
        /// </summary>
        private const string Board = "UIMain/Board(Clone)/";
        private const string Progress = "UIMain/PanelProgress(Clone)/";
        private const string Tutor = "UIMain/PanelTutorial(Clone)/";
        private static DataTutorial Tutorial => ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main");
        private static DataTop Top => ReferenceType.Tops.GetData<DataTop>("tops.earnings");
        private static DataQuest Quest(string id) => ReferenceType.Quests.GetData<DataQuest>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataString Login => ReferenceType.Strings.GetData<DataString>("strings.login");
        /// <summary>
        /// Casts the slot list entry at position i, so Slot(0) is the first board slot, the same
        /// one UnitView(0) points at.
        /// </summary>
        private static DataSlot Slot(int i) => (DataSlot)ReferenceType.Slots.GetDatas<DataSlots>().Items[i];
        /// <summary>
        /// The level is padded to three digits, so Unit(2) reads "units.ship002" and Unit(10) reads
        /// "units.ship010".
        /// </summary>
        private static ReferenceUnit Unit(int level) => ReferenceType.Units.GetRef<ReferenceUnit>($"units.ship{level:000}");
        /// <summary>
        /// Two slots share a row, so slot 3 resolves to Row[1]/Slot[3] and slot 0 to
        /// Row[0]/Slot[0].
        /// </summary>
        private static string UnitView(int slot) => $"{Board}Slots/Row[{slot / 2}]/Slot[{slot}]/Unit/ItemUnitMergeGames";
        private static GameObject Find(string path) => Host.Find(path);
        private static string Text(string path) => Find(path).GetComponent<TMP_Text>().text;
        private static bool Active(string path) => Find(path).activeInHierarchy;
        private static string Sprite(string path) => Find(path).GetComponent<Image>().sprite.name;
        private static void Send(Message message, params object[] parameters) => StaticType.UI.Reaction(message, parameters);
        /// <summary>
        /// Each click is followed by a scripted wait, 0.5 s by default, so the UI has time to
        /// respond before the next assertion reads it.
        /// </summary>
        private static void Click(string path, float wait = 0.5f) { Play.Do("click " + path); Play.Do("wait " + wait); }

        /// <summary>The merge game on its board once the profile has loaded.</summary>
        private static void Start(bool tutorialDone = true)
        {
            // Starts the mergegames scene and waits one second before agreeing, so the profile is
            // loaded before any data is touched.
            Play.Start("mergegames");
            Play.Do("wait 1");
            Play.Agree();
            // Tests that are not about the tutorial mark it completed so it cannot steer their
            // clicks; the tutorial tests pass false to keep it running.
            if (tutorialDone) Tutorial.IsCompleted = true;
        }

        private static void Open(Page page, params object[] parameters)
        {
            // Requesting the base page first makes every Open begin from the same state, so the
            // target page is set up again even when it is already showing.
            Send(Message.RequestPage, Page.Base);
            // The page goes first and the extra arguments follow, so Open(Page.Career, 2) sends
            // [Career, 2].
            Send(Message.RequestPage, new object[] { page }.Concat(parameters).ToArray());
        }

        /// <summary>Leaderboard rows as a server answer loads them; "me" is the player's own.</summary>
        private static void Members(params (string id, string nick, double score, long place)[] rows)
        {
            // Builds the payload in the same shape a server answer would have: one "items" list of
            // dictionaries. referenceId repeats the id, and isMe is true only for the row whose id
            // is "me".
            Top.Members.Load(new Dictionary<string, object> { ["items"] = rows.Select(r => (object)new Dictionary<string, object> {
                ["id"] = r.id, ["referenceId"] = r.id, ["nick"] = r.nick, ["score"] = r.score, ["isMe"] = r.id == "me", ["place"] = r.place }).ToList() });
            // Loading only replaces the rows; Send afterwards is what lets the UI and the quests
            // react to the new data.
            Top.Members.Send();
        }

        private static void Merges(int count)
        {
            // Sets the same unit on slot 0 again and again with the Merged action. The quest tests
            // rely on each call counting as one merge, so Merges(10) gives ten merges.
            for (int i = 0; i < count; i++) Slot(0).SetUnit("units.ship002", UnitAction.Merged);
        }

        [Fact]
        public void TutorialProgress()
        {
            // After the fast buy, both Step and StepToSave are 1; clicking the box adds one to
            // Amount but leaves Step at 1.
            Start(false);
            Click(Board + "FastBuy", 2);
            Assert.Equal((1L, 1L), (Tutorial.Step, Tutorial.StepToSave));
            Click(UnitView(1));
            Assert.Equal((1L, 1L), (Tutorial.Step, Tutorial.Amount));
            // Moving to step 4 and adding one to the amount moves on to step 5, resets Amount to 0
            // and sets StepToSave to 3.
            Tutorial.Step = 4;
            Tutorial.IncrementAmount();
            Assert.Equal((5L, 3L, 0L), (Tutorial.Step, Tutorial.StepToSave, Tutorial.Amount));
            Play.Do("wait 11");
            Play.Restart("mergegames");
            Play.Do("wait 1");
            // After the restart the tutorial resumes from StepToSave (3), not from the last Step
            // (5), and it is not yet completed.
            Assert.Equal((3L, false), (Tutorial.Step, Tutorial.IsCompleted));
            // Adding one to the amount on step 5, the last of the six steps, completes the
            // tutorial.
            Tutorial.Step = 5;
            Tutorial.IncrementAmount();
            Assert.True(Tutorial.IsCompleted);
        }

        [Fact]
        public void TutorialScript()
        {
            Start();
            // The steps of the tutorials.main reference, in level order; the indexes below are
            // step numbers.
            var steps = ReferenceType.Tutorials.GetRef<ReferenceTutorial>("tutorials.main").Steps.ItemsByLevel;
            Assert.Equal(6, steps.Count);
            var buy = steps[0];
            // Step 0 is the fast buy. It has a hand pointer, normal scale and a StepToSave of -1.
            Assert.Equal(("Board(Clone)/FastBuy", Message.ItemShopBuy, 1L, 1f, -1L, true), (buy.Item, buy.Message, buy.Count, buy.Scale, buy.StepToSave, buy.ShowHand));
            Assert.Equal((Message.OpenBox, 2L, true, true, false), (steps[1].Message, steps[1].Count, steps[1].GetCase, steps[1].FindBox, steps[1].FindUnit));
            // Step 4's StepToSave of 3 is the step that TutorialProgress resumes from after a
            // restart.
            Assert.Equal((true, true, true, 3L, 1.5f, false), (steps[2].Merge, steps[3].PutIntoWay, steps[4].FindUnit, steps[4].StepToSave, steps[4].Scale, steps[5].ShowHand));
        }

        [Fact]
        public void TutorialPanel()
        {
            Start(false);
            // The hand is read right after start. Its scale above 1 after 0.2 s shows it is
            // pulsing on the first step.
            Transform hand = Find(Tutor + "Hand").transform;
            Play.Do("wait 0.2");
            Assert.True(hand.localScale.x > 1f);
            Click(Board + "FastBuy", 2);
            // The fast buy puts a unit in slot 0 and a hidden box in slot 1.
            Assert.Equal((UnitState.Normal, UnitState.Hidden), (Slot(0).State, Slot(1).State));
            // Opening needs two clicks (step 1 has Count 2). After that, Step 2 resets the hand to
            // unit scale.
            Click(UnitView(1), 2);
            Click(UnitView(2));
            Assert.Equal((2L, Vector3.one), (Tutorial.Step, hand.localScale));
            // Merging slot 0 into slot 1 opens the new-research window, which has to be closed
            // before the next drag can reach the board.
            Play.Do($"drag {UnitView(0)} {UnitView(1)}");
            Click("UIMain/WindowNewResearch(Clone)/Close");
            Play.Do($"drag {UnitView(1)} {Board}Track");
            Play.Do("wait 0.5");
            // A unit dragged onto the track is Busy, and the tutorial reaches step 4.
            Assert.Equal((4L, UnitState.Busy), (Tutorial.Step, Slot(1).State));
            Click(UnitView(1) + "/Return");
            // Returning the unit gives step 5, whose ShowHand is false, so the hand is hidden.
            Assert.Equal(5L, Tutorial.Step);
            Assert.False(Active(Tutor + "Hand"));
            Play.Do($"drag {UnitView(1)} {Board}Track");
            Play.Do("wait 0.5");
            // The second send to the track finishes the last step; the highlight goes away with
            // the hand.
            Assert.True(Tutorial.IsCompleted);
            Assert.False(Active(Tutor + "Highlight"));
        }

        [Fact]
        public void TutorialDoneOnBigBoard()
        {
            Start(false);
            // Two more board slots are added while the tutorial is still running; after the
            // restart the tutorial counts as completed and shows no hand.
            ReferenceType.Slots.GetDatas<DataSlots>().IncrementSlots(2);
            Play.Do("wait 11");
            Play.Restart("mergegames");
            Play.Do("wait 1");
            Assert.True(Tutorial.IsCompleted);
            Assert.False(Active(Tutor + "Hand"));
        }

        [Fact]
        public void FeatureUnlock()
        {
            Start();
            var feature = ReferenceType.Features.GetData<DataFeature>("features.randomBonuses");
            // A ship002 merge does not open random bonuses; the ship003 merge on the next line
            // does, and it sets the feature's Show flag.
            Slot(0).SetUnit("units.ship002", UnitAction.Merged);
            Assert.False(Active(Progress + "RandomBonuses/Open"));
            Slot(1).SetUnit("units.ship003", UnitAction.Merged);
            Assert.True(Active(Progress + "RandomBonuses/Open"));
            Assert.True(feature.Show);
            // The tops entry stays closed, so only the one feature is unlocked by that merge.
            Assert.False(Active(Progress + "Tops/Open"));
            // The feature congratulation shows up once the career window has been opened and
            // closed. Its text is the feature's name key and its icon sprite is random_bonuses,
            // and it is gone after three seconds.
            Open(Page.Career);
            Click("UIMain/WindowCareer(Clone)/Close", 0.1f);
            const string window = "UIMain/WindowNewDepartmentCongratulate(Clone)/";
            Assert.Equal(("features.randomBonuses.name", "random_bonuses"), (Text(window + "Text"), Sprite(window + "Icon")));
            Play.Do("wait 3");
            Assert.False(Active(window));
        }

        [Fact]
        public void LeaderboardData()
        {
            Start();
            // Before entering, the top reports no place as -1.
            Assert.Equal((false, -1L), (Top.Entered, Top.Place));
            // The score follows gold: the starting 100 plus 50 gives 150.
            Resource("resources.gold").Increment(50);
            Assert.Equal(150, Top.Score);
            Top.Enter();
            // The place is stored as the row gives it (4), zero-based as the UI tests below show.
            Members(("a", "Ann", 900, 0), ("me", "", 150, 4));
            Assert.Equal((true, 4L, "Ann"), (Top.Entered, Top.Place, ((DataMember)Top.Members.Items[0]).Nick));
            Play.Do("wait 11");
            Play.Restart("mergegames");
            Play.Do("wait 1");
            // After a restart Entered is kept but Place goes back to -1 until rows arrive again.
            Assert.Equal((true, -1L), (Top.Entered, Top.Place));
        }

        [Fact]
        public void OwnPlaceAndRows()
        {
            Start();
            Members(("me", "", 300, 4));
            // Rows loaded before entering leave the place text empty; after Enter, place 4 is
            // shown as "5".
            Assert.Equal("", Text(Progress + "Tops/Open/Place"));
            Top.Enter();
            Assert.Equal("5", Text(Progress + "Tops/Open/Place"));
            Members(("p1", "Ann", 1500, 0), ("p2", "", 900, 1), ("me", "Me", 300, 4));
            Open(Page.Tournament);
            Transform rows = Find("UIMain/WindowTournament(Clone)/Top/Members").transform;
            // A row with an empty nick is shown as "Player_" followed by its id, so p2 becomes
            // "Player_p2".
            Assert.Equal(new[] { "Ann", "Player_p2", "Me" }, rows.Cast<Transform>().Select(r => r.Find("Nick").GetComponent<TMP_Text>().text));
            Transform me = rows.GetChild(2);
            // The player's own row shows its place one-based ("5") and its score, and it uses the
            // ItemTopOur prefab.
            Assert.Equal(("5", true, "300"), (me.Find("Place").GetComponent<TMP_Text>().text, me.Find("Place").gameObject.activeSelf, me.Find("Score").GetComponent<TMP_Text>().text));
            // The row for place 1 has its Place text hidden.
            Assert.False(rows.GetChild(1).Find("Place").gameObject.activeSelf);
            Assert.Equal("ItemTopOur(Clone)", me.name);
        }

        [Fact]
        public void TournamentWindow()
        {
            Start();
            const string window = "UIMain/WindowTournament(Clone)/";
            Open(Page.Tournament);
            // Before entering, only the Enter panel is shown; entering swaps it for the Top list
            // and the caption.
            Assert.Equal((true, false, false), (Active(window + "Enter"), Active(window + "Top"), Active(window + "Caption")));
            Click(window + "Enter/Button");
            Assert.True(Top.Entered);
            Assert.Equal((false, true, true), (Active(window + "Enter"), Active(window + "Top"), Active(window + "Caption")));
            Members(("p1", "Ann", 900, 0), ("me", "Me", 300, 1));
            Open(Page.Tournament);
            // Rows holds one entry per member; pinned holds one more copy of the player's row.
            Transform rows = Find(window + "Top/Members").transform, pinned = Find(window + "Top/Our").transform;
            Assert.Equal((2, 1), (rows.childCount, pinned.childCount));
            var window1 = Find(window).GetComponent<CyreLor.UI.WindowTournament>();
            // CheckOurItem hides the pinned copy while the player's own row is visible in the
            // list.
            window1.CheckOurItem();
            Assert.False(pinned.gameObject.activeSelf);
            // Moving the own row far off screen makes CheckOurItem show the pinned copy.
            rows.GetChild(1).position = new Vector3(0, -5000, 0);
            window1.CheckOurItem();
            Assert.True(pinned.gameObject.activeSelf);
            Transform first = rows.GetChild(0);
            Members(("p1", "Bob", 900, 0), ("me", "Me", 300, 1));
            Open(Page.Tournament);
            // Reloading the same number of rows reuses the existing row objects and only refreshes
            // their content.
            Assert.Same(first, rows.GetChild(0));
            Members(("p1", "Ann", 900, 0), ("p2", "Bob", 500, 1), ("me", "Me", 300, 2));
            Open(Page.Tournament);
            // A third member adds a row; the short wait lets the list rebuild before the count is
            // read.
            Play.Do("wait 0.1");
            Assert.Equal(3, rows.childCount);
        }

        [Fact]
        public void QuestsWindow()
        {
            Start();
            const string window = "UIMain/WindowQuests(Clone)/";
            Click(Progress + "Quests");
            // Joins the Description texts of every row in a list, so each assertion checks both
            // which quests are listed and their order.
            string Names(string list) => string.Join(",", Find(window + list).transform.Cast<Transform>().Select(r => r.Find("Description").GetComponent<TMP_Text>().text));
            // One daily quest and six achievements; the merge achievement is the second one, which
            // QuestRow relies on.
            Assert.Equal(("quests.merge.name", "quests.daily.name,quests.merge.name,quests.rating.name,quests.unit004.name,quests.ads.name,quests.rank.name"), (Names("Daily/Items"), Names("Achievements")));
            // Ten merges meet the daily merge goal. Claiming it collects the quest, and the
            // level-up window then shows level 2.
            Merges(10);
            Click(window + "Daily/Items/ItemQuestView(Clone)/Claim");
            Assert.Equal((QuestState.Collected, "2"), (Quest("quests.merge.daily").State, Text("UIMain/WindowLevelUp(Clone)/Level")));
            Open(Page.Quests);
            // On reopening, the Daily section is inactive even though its item list still has its
            // one child.
            Assert.Equal((true, false, 1), (Active(window), Active(window + "Daily"), Find(window + "Daily/Items").transform.childCount));
            const string tabs = "UIMain/WindowAchievment(Clone)/";
            Click(Progress + "Achievements");
            // The achievements window opens on the Member tab. A tab's Passive marker is inactive
            // while that tab is selected.
            Assert.Equal((true, false, false, true), (Active(tabs + "Member"), Active(tabs + "Quests"), Active(tabs + "Tabs/Member/Passive"), Active(tabs + "Tabs/Quests/Passive")));
            Click(tabs + "Tabs/Quests");
            Assert.Equal((false, true, false), (Active(tabs + "Member"), Active(tabs + "Quests"), Active(tabs + "Boosts")));
        }

        [Fact]
        public void QuestRow()
        {
            Start();
            Click(Progress + "Quests");
            // Child 1 of the achievements list is the merge achievement, by the order checked in
            // QuestsWindow.
            Transform merge = Find("UIMain/WindowQuests(Clone)/Achievements").transform.GetChild(1);
            Merges(6);
            // Six merges against a goal of 5 show "5/5"; the claim button replaces the slider.
            Assert.Equal(("5/5", true, false), (merge.Find("Progress").GetComponent<TMP_Text>().text, merge.Find("Claim").gameObject.activeSelf, merge.Find("Slider").gameObject.activeSelf));
            Assert.Equal("2", merge.Find("Reward").GetComponentInChildren<TMP_Text>().text);
            // The rating quest's reward row has its Amount hidden.
            Assert.False(Active("UIMain/WindowQuests(Clone)/Achievements/ItemQuestView(Clone)#2/Reward/ItemPriceQuestView[quests.rating001.grades.0.reward]/Amount"));
            var pages = new List<object[]>();
            // Records the parameters of every SetPage message, so the page that the claim opens
            // can be checked.
            StaticType.UI.AddSubscriber(new Recorder(pages));
            merge.Find("Claim").GetComponent<Button>().onClick.Invoke();
            Play.Do("wait 0.5");
            // The claim adds the 2-gem reward to the starting 10, giving 12. It moves the quest to
            // level 1 and starts it again.
            Assert.Equal((12.0, 1L, QuestState.Started), (Resource("resources.gems").Value, Quest("quests.merge").Level, Quest("quests.merge").State));
            // The price congratulation gets Quests as its second parameter.
            Assert.Equal(new object[] { Page.CongratulatePrice, Page.Quests }, pages.Last().Take(2));
            Assert.Equal("2", Text("UIMain/WindowIPriceCongratulate(Clone)/Text"));
            // The next grade's goal is 25, and the amount is shown as it stands after the claim.
            Assert.Equal(Quest("quests.merge").Amount + "/25", merge.Find("Progress").GetComponent<TMP_Text>().text);
        }

        /// <summary>
        /// A UI subscriber that keeps the parameter array of each SetPage message and ignores every
        /// other message.
        /// </summary>
        private class Recorder : ISubscriber
        {
            private readonly List<object[]> pages;
            public Recorder(List<object[]> pages) { this.pages = pages; }
            public string Description => "recorder";
            public void Reaction(Message message, params object[] parameters) { if (message == Message.SetPage) pages.Add(parameters); }
        }

        [Fact]
        public void QuestDiary()
        {
            Start();
            var quests = (QuestsController)StaticContainer.Get(StaticType.QuestsController);
            // Swith with 1, then 2 twice, still leaves a single current quest, the story 1 quest.
            quests.Swith(1);
            quests.Swith(2);
            quests.Swith(2);
            Assert.Equal(new[] { "quests.story.1.name" }, quests.GetCurrent().Select(q => ((Quest)q).Name));
            Assert.Equal(new[] { 1, 2 }, quests.GetAvailable().Select(q => q.ID));
            quests.Complete(2);
            // Completing the same id twice lists it twice in GetCompleted.
            quests.Complete(2);
            // After id 2 is completed and Swith(9) is called, only the story 1 quest's description
            // is left in the available list.
            quests.Swith(9);
            Assert.Equal(new[] { 2, 2 }, quests.GetCompleted().Select(q => q.ID));
            Assert.Equal(new[] { "quests.story.1.description" }, quests.GetAvailable().Select(q => ((Quest)q).Description));
        }

        [Fact]
        public void ExperienceBar()
        {
            Start();
            const string bar = Progress + "Experience/";
            // The first level needs 1200 experience; the name line shows the login string.
            Assert.Equal(("0 / 1200", Login.Value), (Text(bar + "Exp"), Text(bar + "Name")));
            Resource("resources.experience").Increment(600);
            Slider slider = Find(bar + "Bar").GetComponent<Slider>();
            // Adding experience does not move the bar by itself. The MergeUnit message on the next
            // lines refreshes it to 600/1200 = 0.5.
            Assert.Equal(0f, slider.value);
            // Strips the unit part of the path, so the message carries the slot's transform.
            Send(Message.MergeUnit, Find(UnitView(0).Replace("/Unit/ItemUnitMergeGames", "")).transform);
            Play.Do("wait 1");
            Assert.Equal(0.5f, slider.value);
            Resource("resources.experience").Increment(600);
            // Reaching 1200 shows the next threshold of 1740.
            Assert.Equal("1200 / 1740", Text(bar + "Exp"));
            // Changing the login updates the name shown on the bar.
            Login.Set("Captain");
            Assert.Equal("Captain", Text(bar + "Name"));
        }

        [Fact]
        public void LevelUpWindow()
        {
            Start();
            const string window = "UIMain/WindowLevelUp(Clone)/";
            // 1200 experience reaches level 2. Its award of 5 gems takes the starting 10 to 15,
            // and it has no Special marker.
            Resource("resources.experience").Increment(1200);
            Play.Do("wait 0.1");
            Assert.Equal(("2", "5", false, 15.0), (Text(window + "Level"), Text(window + "Awards/ItemLevelUpAward(Clone)/Amount"),
                Active(window + "Awards/ItemLevelUpAward(Clone)/Special"), Resource("resources.gems").Value));
            // The progress track marks levels 1, 2, 4 and 6. At level 2 the first mark is reached,
            // so the slider is at 1/3.
            Assert.Equal(("Lv. 1", "Lv. 2", "Lv. 4", "Lv. 6"), (Text(window + "Progress/Start"), Text(window + "Progress/First/Text"), Text(window + "Progress/Second/Text"), Text(window + "Progress/Third/Text")));
            Assert.Equal((true, false), (Active(window + "Progress/First/Got"), Active(window + "Progress/Second/Got")));
            Assert.Equal(1 / 3f, Find(window + "Progress").GetComponent<Slider>().value, 4);
            Click(window + "Close");
            // A further 540 gives 1740, which is level 3. It has no awards, and the slider sits at
            // 0.5, halfway between the level 2 and level 4 marks (1/3 plus half of 1/3).
            Resource("resources.experience").Increment(540);
            Play.Do("wait 0.1");
            Assert.Equal(("3", 0), (Text(window + "Level"), Find(window + "Awards").transform.childCount));
            Assert.Equal(0.5f, Find(window + "Progress").GetComponent<Slider>().value, 4);
        }

        [Fact]
        public void CareerWindow()
        {
            Start();
            const string window = "UIMain/WindowCareer(Clone)/";
            Click(Progress + "Career");
            // The Stats tab shows 100 gold and level 1. Rank stays hidden until the player has
            // entered the top.
            Assert.Equal(("100", "1 label_level", Login.Value, false), (Text(window + "Stats/Gold/ItemParamView(Clone)/Value"), Text(window + "Stats/Level"), Text(window + "Stats/Name"), Active(window + "Stats/Rank")));
            Top.Enter();
            Members(("me", "Me", 100, 2));
            Open(Page.Career);
            // Stored place 2 is shown as "3".
            Assert.Equal((true, "3"), (Active(window + "Stats/Rank"), Text(window + "Stats/Rank/Place")));
            Click(window + "Toggles/Glory");
            Assert.Equal((false, "c_collected 0/10"), (Active(window + "Stats"), Text(window + "Glory/Collected")));
            // The glory groups hold 3 + 3 + 3 + 1 awards, which matches the 10 in "0/10".
            Assert.Equal(new[] { 3, 3, 3, 1 }, new[] { "First", "Second", "Third", "Main" }.Select(n => Find(window + "Glory/" + n).transform.childCount));
            // The extra argument 2 opens the settings tab. Rate-us and remove-ads show only while
            // they have not been done.
            Open(Page.Career, 2);
            Assert.Equal((true, false, true, true), (Active(window + "Settings"), Active(window + "Glory"), Active(window + "Settings/RateUs"), Active(window + "Settings/RemoveAds")));
            Assert.Equal(" " + ReferenceType.Strings.GetData<DataString>("strings.playerId").Value, Text(window + "Settings/PlayerId"));
            ReferenceType.Bools.GetData<DataBool>("bools.rateUs").Set(true);
            // A purchase count of 1 marks the remove-ads purchase as owned.
            ReferenceType.Purchases.GetData<DataPurchase>("azurgames.mergeship.purchases.adsremove").Count = 1;
            Open(Page.Career, 2);
            Assert.Equal((false, false, false), (Active(window + "Settings/RateUs"), Active(window + "Settings/Feedback"), Active(window + "Settings/RemoveAds")));
            // Opening Career without a tab argument goes back to Stats.
            Open(Page.Career);
            Assert.True(Active(window + "Stats"));
        }

        [Fact]
        public void CareerItems()
        {
            Start();
            const string window = "UIMain/WindowCareer(Clone)/";
            Open(Page.Career);
            Click(window + "Toggles/Glory");
            Transform award = Find(window + "Glory/Main/ItemAwardIcon(Clone)/Icon").transform;
            // The main award icon has an empty sprite name until a rating is reached.
            Assert.Equal("", award.GetComponent<Image>().sprite.name);
            Top.Enter();
            // Stored place 9 completes the rating001 quest and switches the icon to award_9.
            Members(("me", "Me", 100, 9));
            Assert.Equal(QuestState.Completed, Quest("quests.rating001").State);
            Assert.Equal("award_9", award.GetComponent<Image>().sprite.name);
            Click(window + "Toggles/Stats");
            Transform[] items = Find(window + "Stats/Equipments").transform.Cast<Transform>().ToArray();
            Assert.Equal(("permanentBonuses.unitsDiscount.name", "(Lv.0)"), (items[1].Find("Caption").GetComponent<TMP_Text>().text, items[1].Find("Level").GetComponent<TMP_Text>().text));
            // An equipment icon created with no data shows the empty sprite and is not
            // interactable.
            var empty = (Component)UIItemType.ItemEquipmentIcon.Create(items[0].parent);
            Assert.Equal(("equipment_empty", false), (empty.transform.Find("Icon").GetComponent<Image>().sprite.name, empty.GetComponent<Button>().interactable));
            var pages = new List<object[]>();
            StaticType.UI.AddSubscriber(new Recorder(pages));
            // Clicking an equipment item sends SetPage with Shop and 1.
            items[1].GetComponent<Button>().onClick.Invoke();
            Play.Do("wait 0.5");
            Assert.Equal(new object[] { Page.Shop, 1 }, pages.Last());
        }

        [Fact]
        public void EditUserName()
        {
            Start();
            const string window = "UIMain/WindowEditUsername(Clone)/";
            string name = Login.Value;
            Open(Page.Career);
            Click(window.Replace("WindowEditUsername", "WindowCareer") + "Stats/Edit");
            // The field starts with the current name. Continue stays disabled until the text
            // changes.
            Assert.Equal((name, false), (Find(window + "Name").GetComponent<TMP_InputField>().text, Find(window + "Continue").GetComponent<Button>().interactable));
            Play.Do("click " + window + "Name");
            // Spaces alone clear the field and keep Continue disabled, so the login stays
            // unchanged.
            Play.Do("type    ");
            Click(window + "Continue");
            Assert.Equal(("", false, name), (Find(window + "Name").GetComponent<TMP_InputField>().text, Find(window + "Continue").GetComponent<Button>().interactable, Login.Value));
            Play.Do("type Captain");
            Click(window + "Continue");
            // A valid name saves the login, closes the edit window and leaves the career window
            // open, with the new name shown.
            Assert.Equal(("Captain", false, true), (Login.Value, Active(window), Active("UIMain/WindowCareer(Clone)")));
            Assert.Equal("Captain", Text("UIMain/WindowCareer(Clone)/Stats/Name"));
        }

        [Fact]
        public void FreeUpgradeOffer()
        {
            Start();
            const string window = "UIMain/WindowUnitFreeUpgrade(Clone)/";
            // The Moved action places the unit without counting it as a merge.
            Slot(0).SetUnit("units.ship002", UnitAction.Moved);
            Open(Page.UnitFreeUpgrade, Slot(0));
            // The offer shows the current and the next unit, and a price of 3 gems.
            Assert.Equal(("units.ship002.name", "units.ship003.name", "3"), (Text(window + "Old/Name"), Text(window + "New/Name"), Find(window + "Gems").GetComponentInChildren<TMP_Text>().text));
            Click(window + "Ads");
            Assert.Equal(("units.ship003", "units.ship003.name"), (Slot(0).UnitId, Text("UIMain/WindowUnitFreeUpgradeWow(Clone)/Name")));
            // The ad upgrade stores the current time, within two seconds of now.
            Assert.InRange(ExtensionsBase.CurrentTime() - Resource("resources.timeUnitLevelUpAds").Value, 0, 2);
            Open(Page.UnitFreeUpgrade, Slot(0));
            Click(window + "Ads");
            // A second ad upgrade right after the first is refused with the no-video warning, and
            // the window stays open.
            Assert.Equal(("units.ship003", true, "c_ads_no_video"), (Slot(0).UnitId, Active(window), Text("UIMain/PanelWarning/Panel/Text")));
            Click(window + "Gems");
            // Paying 3 of the 10 gems leaves 7 and upgrades the unit to ship004.
            Assert.Equal(("units.ship004", 7.0, "units.ship004.name"), (Slot(0).UnitId, Resource("resources.gems").Value, Text("UIMain/WindowUnitFreeUpgradeWow(Clone)/Name")));
        }

        [Fact]
        public void UnitCongratulations()
        {
            Start();
            const string window = "UIMain/WindowNewResearch(Clone)/";
            Open(Page.NewResearch, Unit(2));
            // The expected text is built from the unit's current earning setting, run through the
            // same number format.
            string earning = Unit(2).Settings[SettingName.Earning].current.ToFormatNumber();
            Assert.Equal(("units.ship002.name", "unit_2_slot_hr", "unit_3_hidden"), (Text(window + "Name"), Sprite(window + "Icon"), Sprite(window + "Next/Icon")));
            Assert.Equal(("Earning", earning + "/label_sec"), (Text(window + "Characters/ItemEarningView(Clone)/Name"), Text(window + "Characters/ItemEarningView(Clone)/Value")));
            Open(Page.NewResearch, Unit(10));
            Play.Do("wait 0.1");
            // For Unit(10) the window shows no next-unit preview and a single characteristic row.
            Assert.Equal((false, 1), (Active(window + "Next"), Find(window + "Characters").transform.childCount));
            Open(Page.UnitFreeUpgradeWow, Unit(3));
            const string wow = "UIMain/WindowUnitFreeUpgradeWow(Clone)/";
            Assert.Equal(("units.ship003.name", Unit(3).Settings[SettingName.Earning].current.ToFormatNumber()), (Text(wow + "Name"), Text(wow + "Characters/ItemEarningView(Clone)/Value")));
        }

        [Fact]
        public void OtherCongratulations()
        {
            Start();
            var bonus = ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>("permanentBonuses.unitsDiscount");
            Open(Page.UpgradeCongratulate, bonus);
            Assert.Equal("permanentBonuses.unitsDiscount.description", Text("UIMain/WindowUpgradeCongratulate(Clone)/Text"));
            const string price = "UIMain/WindowIPriceCongratulate(Clone)/";
            // The reward of the merge quest's current grade is shown as "2", and Exit closes the
            // window.
            Open(Page.CongratulatePrice, Quest("quests.merge").CurrentGrade.Reward, Page.Shop);
            Assert.Equal("2", Text(price + "Text"));
            Click(price + "Exit");
            Assert.False(Active(price));
            const string feature = "UIMain/WindowNewDepartmentCongratulate(Clone)/";
            // With the trailing argument 1 the feature window is gone after 1.1 s.
            Open(Page.CongratulationFeature, "UI/Icons/office", "departments.office.name", 1);
            Assert.Equal(("departments.office.name", "office"), (Text(feature + "Text"), Sprite(feature + "Icon")));
            Play.Do("wait 1.1");
            Assert.False(Active(feature));
            // Without that argument it is still open after 2 s and gone after a further 1.1 s.
            Open(Page.CongratulationFeature, "UI/Icons/office", "departments.office.name");
            Play.Do("wait 2");
            Assert.True(Active(feature));
            Play.Do("wait 1.1");
            Assert.False(Active(feature));
        }

        [Fact]
        public void DepartmentsAndRooms()
        {
            // This test runs the common scene instead of the merge game.
            Play.Start("common");
            // The log is caught before anything runs, so the warning from the click is recorded.
            var log = Log.Catch();
            Play.Do("wait 1");
            var department = ReferenceType.Department.GetData<DataDepartment>("departments.office");
            Assert.Equal("rooms.desk", ((DataRoom)department.Rooms.Items.Single()).ReferenceId);
            // Clicking the office's desk room logs a Down warning that names the room.
            Play.Do("click Departments/departments.office/Rooms/(0)rooms.desk");
            Assert.Contains("Warning: Down on: (0)rooms.desk", log.Lines);
        }
    }
}
