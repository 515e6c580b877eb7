/*
 * Plays the quest panel, the story's dialogues and the crates screen through the UI to check daily
 * and star quests, the story quests and the crate roulette. State is seeded on the fixture's
 * server as JSON text in the shape the game uploads, the game boots, and Rested waits until the
 * quest panel has built its rows before any test acts. Taps are pointer-click events and buttons
 * go through GameFixture.Click; results are read from the rows' labels, from component fields,
 * from inventory totals grouped by item id and from the server's JSON after a save by pause. Most
 * tests end with NoErrors, which checks that no logged line began with Error:.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Quests
{
    /// <summary>Jobs 24-26 of JOBS.md (daily and star quests, the story, reward crates) and the rules of issue 9.</summary>
    public class QuestsTests
    {
        // ---- steps shared by the tests ----

        /// <summary>A saved quest state on the server (as UploadPlayerQuests posts it): daily quest ids, the star quest with its progress, the plot quest.</summary>
        private static void SeedQuests(GameFixture f, int plot, int star, int starProgress, params int[] daily)
        {
            // Each quest is an object whose questControllerData is itself a JSON string holding
            // the progress, hence the escaped quotes: Q(7, 0) gives
            // {"questControllerData":"{\"progress\":0}","questID":7}.
            string Q(int id, int progress) => "{\"questControllerData\":\"{\\\"progress\\\":" + progress + "}\",\"questID\":" + id + "}";
            // The daily ids go into questsData in the order given, which the rules test later
            // expects back as the order of the quests list.
            f.server.Put("player-quests", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"starQuest\":" + Q(star, starProgress)
                + ",\"plotQuest\":" + Q(plot, 0) + ",\"questsData\":[" + string.Join(",", daily.Select(d => Q(d, 0))) + "]}");
        }

        /// <summary>A known account owning some common crates (id 1), as UploadPlayerRewards posts them.</summary>
        private static void SeedCrates(GameFixture f, int common)
            => f.server.Put("player-rewards", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"allChestDatas\":[{\"count\":" + common + ",\"chestID\":1}]}");

        /// <summary>Starts the game (a known account) until the player is spawned and the quest panel has built its rows.</summary>
        private static Game Boot(GameFixture f)
        {
            Game game = f.Start();
            f.RunUntilSpawned();
            // A boot returns only once the quest rows exist.
            return Rested(f);
        }

        /// <summary>
        /// Reads f.game, so it also serves a game the fixture started itself, as after
        /// CreateAccount in the story test.
        /// </summary>
        private static Game Rested(GameFixture f)
        {
            f.RunUntil(() => Rows(f.game).Count > 0, "the quest rows");
            return f.game;
        }

        /// <summary>
        /// The path is taken below the UI's root by Transform.Find, one named level per segment.
        /// </summary>
        private static GameObject Ui(Game game, string path) => game.ui.transform.Find(path).gameObject;

        private static void Pointer<T>(GameObject target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
            => ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), handler);

        /// <summary>
        /// A tap sends only the click event; no pointer down or up is sent before it.
        /// </summary>
        private static void Tap(GameObject target) => Pointer(target, ExecuteEvents.pointerClickHandler);

        private static Text Label(GameObject row, string name) => row.transform.Find(name).GetComponent<Text>();

        /// <summary>The quest panel's rows: star, plot (while the story has a quest), then the daily ones.</summary>
        private static List<GameObject> Rows(Game game)
        {
            Transform rows = Ui(game, Prefabs.QuestsDrawerPath).transform.Find("Rows");
            // Children in sibling order, which is the panel's order; the Where drops children
            // already destroyed, which Unity compares equal to null while they still count as
            // children.
            return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).gameObject).Where(r => r != null).ToList();
        }

        /// <summary>
        /// Totals per item id over all filled slots, so a stack split over several slots adds up to
        /// one number.
        /// </summary>
        private static Dictionary<int, int> Items(Game game) => game.player.playerInventory.inventorySlots
            .Where(s => s.ItemID != InventorySlot.noItemId).GroupBy(s => s.ItemID).ToDictionary(g => g.Key, g => g.Sum(s => s.CurrentCount));

        /// <summary>What the inventory gained since before: item id and count.</summary>
        private static List<(int id, int count)> Gained(Dictionary<int, int> before, Dictionary<int, int> after)
            => after.Select(p => (p.Key, p.Value - before.GetValueOrDefault(p.Key))).Where(p => p.Item2 != 0).ToList();

        /// <summary>The inventory gained exactly one of the crate's rewards (its item and count) since before.</summary>
        private static void WonOne(Game game, Dictionary<int, int> before, int crate)
        {
            // Gained walks only the ids still held after, so an item used up completely would not
            // be listed.
            List<(int id, int count)> won = Gained(before, Items(game));
            Assert.Single(won);
            // Exactly one id changed, and that id with that count must be one entry of the crate's
            // reward list.
            Assert.Contains(game.assets.rewardsStorage.rewards.First(r => r.id == crate).rewardList, r => r.itemID == won[0].id && r.count == won[0].count);
        }

        /// <summary>
        /// First throws when the player holds no entry for that crate id.
        /// </summary>
        private static int Crates(Game game, int id) => game.player.GetComponent<PlayerRewards>().rewards.First(r => r.reward.id == id).count;

        private static void NoErrors() => Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error:"));

        /// <summary>Opens the crates screen with the HUD button and selects the first (common) crate.</summary>
        private static AllRewardsDisplayer OpenCrates(Game game)
        {
            GameFixture.Click(Ui(game, Prefabs.CratesButtonPath).GetComponent<Button>());
            GameObject panel = Ui(game, Prefabs.CratesPanelPath);
            // Tapping the first slot selects the common crate for the panel's buttons.
            Tap(panel.transform.Find("Crates/Crate0").gameObject);
            return panel.GetComponent<AllRewardsDisplayer>();
        }

        private static Button PanelButton(Game game, string name) => Ui(game, Prefabs.CratesPanelPath + "/" + name).GetComponent<Button>();

        /// <summary>
        /// The win highlight is seen as an active object named Shining(Clone) anywhere below the
        /// crates panel.
        /// </summary>
        private static bool Highlighting(Game game) => Ui(game, Prefabs.CratesPanelPath).GetComponentsInChildren<Transform>().Any(t => t.name == "Shining(Clone)");

        /// <summary>Clicks a shown, interactable button of the crates panel and runs until that spin and its highlight are over.</summary>
        private static void Spin(GameFixture f, Game game, string button)
        {
            Button b = PanelButton(game, button);
            // The button must be shown and interactable, so a spin is never started through a
            // hidden or disabled button.
            Assert.True(b.gameObject.activeInHierarchy && b.interactable, button + " offered");
            GameFixture.Click(b);
            // Waiting first for the highlight and then for its end spans a whole spin; waiting
            // only for no highlight would pass at once, before it began.
            f.RunUntil(() => Highlighting(game), "the win highlight");
            f.RunUntil(() => !Highlighting(game), "the end of the spin");
        }

        // ---- the jobs ----

        [Fact]
        public void Job24_AFinishedDailyQuestGivesItsCrateAndANewQuestAndTheStarQuestFillsAndPays()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            SeedQuests(f, plot: 101, star: 50, starProgress: 4, 7, 1, 2);   // 7: open a crate (1 star point); star quest 50: 5 points
            // One common crate to open, which completes daily quest 7.
            SeedCrates(f, 1);
            Game game = Boot(f);
            PlayerQuestsController quests = game.player.GetComponent<PlayerQuestsController>();
            List<GameObject> rows = Rows(game);
            // Rows in panel order: star 4/5, plot 0/5, then the dailies 7 at 0/1, 1 at 0/10 and 2
            // at 0/2.
            Assert.Equal(new[] { "4/5", "0/5", "0/1", "0/10", "0/2" }, rows.Select(r => Label(r, "ProgressText").text));
            var drawer = (RectTransform)Ui(game, Prefabs.QuestsDrawerPath).transform;
            GameFixture.Click(Ui(game, Prefabs.QuestsTogglePath).GetComponent<Button>());   // the panel slides in
            EngineHost.RunSeconds(0.5f);
            // After 0.5 seconds the slide has finished with the drawer at x = 0.
            Assert.Equal(0f, drawer.anchoredPosition.x);

            OpenCrates(game);
            GameFixture.Click(PanelButton(game, "OpenButton"));   // the OpenCrate event
            // Daily 7 is done at once and highlighted, and its crate is used up, leaving 0.
            Assert.Equal("Done", Label(rows[2], "ProgressText").text);
            Assert.True(rows[2].transform.Find("HighlightIfDone").gameObject.activeSelf);
            Assert.Equal(0, Crates(game, 1));

            Tap(rows[2]);
            int fresh = quests.quests[0].QuestID;
            Assert.DoesNotContain(fresh, new[] { 7, 1, 2, 50, 51 });
            // Claiming the done daily gives a common crate, 0 to 1, and puts a new quest at
            // progress 0 in the same slot, with an id none of those listed.
            Assert.Equal((0, 1), (quests.quests[0].progress, Crates(game, 1)));
            Assert.Equal(game.assets.localizationDictionary.GetLocalizedValueName(quests.quests[0].quest.name, "-"), Label(rows[2], "QuestName").text);
            // The HUD badge counts owned crates.
            Assert.Equal("1", Ui(game, Prefabs.CrateBadgePath + "/Count").GetComponent<Text>().text);
            // The claim also added a star point, so 4 + 1 reaches the star quest's 5 and its row
            // reads Done.
            Assert.Equal("Done", Label(rows[0], "ProgressText").text);

            Tap(rows[0]);
            Assert.Equal(1, Crates(game, 3));   // the star quest's epic crate
            Assert.Equal(0, quests.starQuest.progress);
            Assert.IsType<StarPointsQuest>(quests.starQuest.quest);
            Assert.Equal("0/" + quests.starQuest.quest.countToDo, Label(rows[0], "ProgressText").text);
            // Claiming the star quest gives one epic crate, restarts at 0 with a StarPointsQuest,
            // and the badge counts 2 crates.
            Assert.Equal("2", Ui(game, Prefabs.CrateBadgePath + "/Count").GetComponent<Text>().text);

            // At level 10 no unused daily quest is near: a claimed quest's slot and row go, one claim after another.
            game.player.currentPlayerStats.playerCurrentLevel = 10;
            // Both remaining dailies are marked done by setting progress to their countToDo.
            quests.quests[1].progress = quests.quests[1].quest.countToDo;
            quests.quests[2].progress = quests.quests[2].quest.countToDo;
            Tap(rows[3]);
            // One frame after each claim lets the panel drop the claimed row before the next tap.
            EngineHost.Frame();
            Tap(rows[4]);
            EngineHost.Frame();
            Assert.Equal(fresh, Assert.Single(quests.quests).QuestID);
            Assert.Equal(3, Rows(game).Count);
            // Only the fresh quest is left, three rows remain (star, plot, one daily), and the two
            // claims added 2 common crates to the 1.
            Assert.Equal(3, Crates(game, 1));
            NoErrors();
        }

        [Fact]
        public void Job25_TheStoryPlaysItsIntroJackTalksDuringHisQuestAndTheParrotGivesTheRewardAndTheNext()
        {
            using var f = new GameFixture();
            // A new account instead of a seeded one, so the story starts from its intro.
            f.CreateAccount();
            Game game = Rested(f);
            LocalizationDictionary words = game.assets.localizationDictionary;
            PlotController plot = game.player.GetComponent<PlotController>();
            DialogDisplayer dialog = Ui(game, Prefabs.DialogPanelPath).GetComponent<DialogDisplayer>();
            GameObject parrot = Ui(game, Prefabs.ParrotPath);
            Button next = dialog.transform.Find("ContinueButton").GetComponent<Button>();

            Assert.True(dialog.gameObject.activeSelf);   // the intro: parrot, player, parrot
            Assert.Equal((words.GetLocalizedValueDescription("dlg_intro_1", "-"), game.assets.parrotPortrait), (dialog.otherSpeakerText.text, dialog.otherSpeakerImage.sprite));
            GameFixture.Click(next);
            Assert.Equal(words.GetLocalizedValueDescription("dlg_intro_2", "-"), dialog.playerText.text);
            Assert.Equal(game.assets.womanPortrait, dialog.playerImage.sprite);
            GameFixture.Click(next);   // the parrot again, before its portrait has slid out
            EngineHost.RunSeconds(1.5f);
            // After 1.5 seconds the other speaker's bubble and portrait are both shown, so the
            // quick click did not leave them hidden.
            Assert.True(dialog.otherspeakerBubble.gameObject.activeSelf && dialog.otherSpeakerImage.gameObject.activeSelf);
            GameFixture.Click(next);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal(100, plot.currentQuest.QuestID);
            Assert.Equal("0/1", Label(Rows(game)[1], "ProgressText").text);
            Assert.True(game.scenes.jack.gameObject.activeSelf);
            // The intro's end starts story quest 100, row 1 reads 0/1, and Jack shows while the
            // parrot is hidden.
            Assert.False(parrot.activeSelf);

            Tap(game.scenes.jack.gameObject);   // Jack talks; speaking to him is the quest
            Assert.Equal((words.GetLocalizedValueDescription("dlg_jack_1", "-"), game.assets.jackPortrait), (dialog.otherSpeakerText.text, dialog.otherSpeakerImage.sprite));
            Assert.True(plot.currentQuest.IsDone);
            Assert.Equal("Done", Label(Rows(game)[1], "ProgressText").text);
            // The talk alone completes quest 100, and the parrot shows again to hand out the
            // reward.
            Assert.True(parrot.activeSelf);
            GameFixture.Click(next);
            GameFixture.Click(next);

            Tap(parrot);
            Assert.Equal(1, Crates(game, 1));
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(words.GetLocalizedValueDescription("dlg_q100", "-"), dialog.otherSpeakerText.text);
            // Tapping the parrot pays one common crate, plays the dialogue of quest 100 and moves
            // the story to quest 101 at progress 0.
            Assert.Equal((101, 0), (plot.currentQuest.QuestID, plot.currentQuest.progress));
            Assert.Equal(words.GetLocalizedValueName("p_collect_wood", "-"), Label(Rows(game)[1], "QuestName").text);
            Assert.False(parrot.activeSelf);
            // Both the parrot and Jack are hidden once the next quest has begun.
            Assert.False(game.scenes.jack.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Job26_CratesAreListedPreviewedAndOpenedByTheRouletteAnotherSpinFollowsAnAdAndAnItemWithoutRoomArrivesLater()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            // Saved first: a crate that the server no longer serves; it is dropped.
            f.server.Put("player-rewards", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"allChestDatas\":[{\"count\":2,\"chestID\":99},{\"count\":3,\"chestID\":1}]}");
            Game game = Boot(f);
            LocalizationDictionary words = game.assets.localizationDictionary;
            // Only the 3 common crates count on the badge.
            Assert.Equal("3", Ui(game, Prefabs.CrateBadgePath + "/Count").GetComponent<Text>().text);
            AllRewardsDisplayer panel = OpenCrates(game);
            GameObject slot = panel.transform.Find("Crates/Crate0").gameObject;
            Assert.Equal("3", slot.transform.Find("Count").GetComponent<Text>().text);
            // A slot with crates to open shows its highlight.
            Assert.True(slot.transform.Find("Highlight").gameObject.activeSelf);

            Pointer(slot, ExecuteEvents.pointerDownHandler);   // held: the crate's contents
            ItemsInCrateDisplayer preview = panel.itemsInCrateDisplayer;
            // Pressing shows the preview at once, with the canvas group's alpha at 1.
            Assert.Equal(1f, preview.canvasGroup.alpha);
            Assert.Equal(words.GetLocalizedValueName("crate_common", "-"), preview.crateNameText.text);
            Assert.Equal(words.GetLocalizedValueDescription("crate_common", "-"), preview.crateDescriptionText.text);
            EngineHost.Frame();
            // One frame later the item lines are built: five of them, one reading "5x " and the
            // localized wood name.
            Assert.Equal(5, preview.itemsTextsContainer.childCount);
            Assert.Contains(preview.itemsTextsContainer.GetComponentsInChildren<Text>(), t => t.text == "5x " + words.GetLocalizedValueName("Wood", "-"));
            Pointer(slot, ExecuteEvents.pointerUpHandler);
            EngineHost.RunSeconds(0.5f);
            // Releasing fades the preview out within 0.5 seconds.
            Assert.Equal(0f, preview.canvasGroup.alpha);

            foreach (string button in new[] { "OpenButton", "OpenWithAdButton" })   // the second spin follows the ad
            {
                Dictionary<int, int> before = Items(game);
                Spin(f, game, button);
                // Each spin gives exactly one reward of crate 1, found by comparing the inventory
                // before and after it.
                WonOne(game, before, 1);
            }

            // Won with a full inventory, the item waits in the cloud; once a slot is free it arrives at the next start.
            BaseItemInfo axe = game.assets.itemsStorage.Items.First(i => i.Name == "Stone_Axe");
            foreach (InventorySlot full in game.player.playerInventory.inventorySlots.Where(s => s.available))
                (full.ItemInfo, full.CurrentCount) = (axe, axe.MaxInStack);
            Dictionary<int, int> axes = Items(game);
            Spin(f, game, "OpenNextButton");
            // The third crate's spin leaves the inventory as it was.
            Assert.Equal(axes, Items(game));
            Assert.Equal(0, Crates(game, 1));
            Assert.False(PanelButton(game, "OpenWithAdButton").gameObject.activeSelf);
            Assert.False(PanelButton(game, "OpenButton").interactable);
            // With all 3 crates opened, the ad spin is hidden, the open button disabled and the
            // badge hidden.
            Assert.False(Ui(game, Prefabs.CrateBadgePath).activeSelf);
            // The won item waits as the single cloud item, kept by its image name and count.
            CloudItem waiting = Assert.Single(game.assets.cloudStorage.cloudItems.cloudItems);
            (string name, int count) = (waiting.imageName, waiting.count);
            game.player.playerInventory.inventorySlots[0].ClearSlot();
            f.SaveByPause();
            EngineHost.Quit();
            // Slot 0 freed, saved, quit and booted again on the same fixture, so the cloud item
            // arrives at the start.
            game = Boot(f);
            // The cloud item's name is matched to an item to find its id, then that id's total
            // must equal the waiting count.
            Assert.Equal(count, Items(game)[game.assets.itemsStorage.Items.First(i => i.Name == name).Id]);
            f.SaveByPause();
            // The next save uploads an empty cloud list, so the item is not given twice.
            Assert.Contains("\"cloudItems\":[]", f.server.Get("cloud-items", f.deviceId));
            NoErrors();
        }

        // ---- rules: quest progress ----

        [Fact]
        public void Rules_EachQuestTypeCountsOnlyItsOwnEventAndTarget()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            // Collect wood, collect stone, craft rope, kill crab, kill boar, learn 101, build 101, restore the well, open a crate.
            int[] daily = { 1, 9, 2, 3, 8, 4, 5, 6, 7 };
            SeedQuests(f, plot: 105, star: 50, starProgress: 0, daily);   // the story at "kill a crab"
            Game game = Boot(f);
            game.gameManager.LoadingScene(Scenes.Jungle);
            // In the jungle so a crab of the combat scene can be killed.
            f.RunUntil(() => game.currentScene == Scenes.Jungle && game.spawned, "the spawn in the jungle");
            PlayerQuestsController quests = game.player.GetComponent<PlayerQuestsController>();
            PlotController plot = game.player.GetComponent<PlotController>();

            var events = new QuestEventArgs[]
            {
                new CollectQuestEventArgs(3, QuestType.Collect, 1), new CollectQuestEventArgs(2, QuestType.Collect, 2),
                new CraftQuestEventArgs(1, QuestType.Craft, 4), new CraftQuestEventArgs(1, QuestType.Craft, 10),
                new TechQuestEventArgs(1, QuestType.Learn, 101), new TechQuestEventArgs(1, QuestType.Build, 101), new TechQuestEventArgs(1, QuestType.Learn, 102),
                new RestoreObjectQuestEventArgs(1, QuestType.Restore, Scenes.Well), new RestoreObjectQuestEventArgs(1, QuestType.Restore, "Other"),
                new QuestEventArgs(1, QuestType.OpenCrate), new SpeakQuestEventArgs(1, QuestType.Speak, Speaker.Jack),
            };
            foreach (QuestEventArgs e in events)
            {
                // Every event goes to the story and to the daily quests alike, in the order
                // listed.
                plot.OnEventCall(this, e);
                quests.OnEventCall(this, e);
            }
            // None of these events is the story's crab kill, so the story quest stays at 0.
            Assert.Equal(0, plot.currentQuest.progress);

            // A crab killed by the attack's hits (the clip's DealDamage on the player's model): the kill event.
            MobHealth crab = game.scenes.combat.crabA;
            game.player.GetComponent<PlayerStateController>().currentEnemy = crab.transform;
            PlayerAnimationsEvents hits = game.player.GetComponentInChildren<PlayerAnimationsEvents>();
            // The crab is set as the current enemy and hit through the animation event up to 10
            // times, stopping once it dies.
            for (int i = 0; i < 10 && !crab.enemyDead; i++) hits.DealDamage();
            Assert.True(crab.enemyDead);

            Assert.Equal(daily, quests.quests.Select(q => q.QuestID));
            // Per quest in seeded order: 3 wood, 2 stone, 1 for the craft quest though two craft
            // events came, 1 crab from the real kill, 0 boar, then 1 each for learn, build, the
            // well and the crate.
            Assert.Equal(new[] { 3, 2, 1, 1, 0, 1, 1, 1, 1 }, quests.quests.Select(q => q.progress));
            Assert.Equal((105, true), (plot.currentQuest.QuestID, plot.currentQuest.IsDone));
            Assert.Equal(0, quests.starQuest.progress);
            // The kill also finishes story quest 105 and shows the parrot to hand out its reward;
            // the star quest gains nothing from these events.
            Assert.True(Ui(game, Prefabs.ParrotPath).activeSelf);
            NoErrors();
        }

        // ---- rules: the story's end ----

        [Fact]
        public void Rules_TheStoryEndsAfterItsLastQuestAndStaysEndedAfterARestartWithQuestsAndSavesGoingOn()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            SeedQuests(f, plot: 107, star: 50, starProgress: 0, 1, 2, 3);   // the last story quest: open a crate
            SeedCrates(f, 1);
            Game game = Boot(f);
            PlotController plot = game.player.GetComponent<PlotController>();
            OpenCrates(game);
            GameFixture.Click(PanelButton(game, "OpenButton"));
            Tap(Ui(game, Prefabs.ParrotPath));
            // Opening the crate finishes quest 107, and the parrot's tap ends the story with no
            // quest left.
            Assert.Null(plot.currentQuest.quest);
            // The last story quest pays one epic crate, id 3.
            Assert.Equal(1, Crates(game, 3));
            EngineHost.Frame();
            // A frame later the plot row is gone.
            Assert.DoesNotContain(Rows(game), r => r.name.StartsWith("PlotQuestRow"));
            f.SaveByPause();
            // The ended story is saved as quest id 999 with empty controller data.
            Assert.Contains("\"plotQuest\":{\"questControllerData\":\"\",\"questID\":999}", f.server.Get("player-quests", f.deviceId));

            game = Boot(f);   // a restart after the end: no intro, no quest, and the daily quests count and are saved
            plot = game.player.GetComponent<PlotController>();
            Assert.Null(plot.currentQuest.quest);
            // On failure the message shows the dialogue's text and the saved quests, to tell what
            // reopened.
            Assert.False(Ui(game, Prefabs.DialogPanelPath).activeSelf, Ui(game, Prefabs.DialogPanelPath).GetComponent<DialogDisplayer>().otherSpeakerText.text + "|" + f.server.Get("player-quests", f.deviceId));
            Assert.False(game.scenes.jack.gameObject.activeSelf);
            var wood = new InventorySlot { ItemInfo = game.assets.itemsStorage.Items.First(i => i.Id == 1), CurrentCount = 4, currentDurability = 1 };
            // Four of item 1 through ComplexAdd count for daily quest 1 with no quest event sent
            // by the test.
            game.player.playerInventory.ComplexAdd(wood);   // as a gathered or collected item arrives
            Assert.Equal(4, game.player.GetComponent<PlayerQuestsController>().quests[0].progress);
            // With no plot row, the first daily is row 1, right after the star row.
            Assert.Equal("4/10", Label(Rows(game)[1], "ProgressText").text);
            f.SaveByPause();
            // Progress 4 for quest 1 is saved in the same nested JSON form that SeedQuests writes.
            Assert.Contains("{\"questControllerData\":\"{\\\"progress\\\":4}\",\"questID\":1}", f.server.Get("player-quests", f.deviceId));
            NoErrors();
        }

        // ---- rules: the roulette ----

        [Fact]
        public void Rules_ClosingTheCratesPanelDuringASpinOrItsHighlightGivesExactlyOneItem()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            // Two crates, one for each closing case.
            SeedCrates(f, 2);
            Game game = Boot(f);
            // The UI's own close button, pressed while the crates panel is open.
            Button close = game.ui.closeButton.GetComponent<Button>();

            Dictionary<int, int> before = Items(game);
            OpenCrates(game);
            GameFixture.Click(PanelButton(game, "OpenButton"));
            f.RunUntil(() => Highlighting(game), "the win highlight");
            GameFixture.Click(close);
            EngineHost.RunSeconds(3);
            // First case: closed during the win highlight; three seconds later exactly one reward
            // of crate 1 has arrived.
            WonOne(game, before, 1);

            before = Items(game);
            OpenCrates(game);
            GameFixture.Click(PanelButton(game, "OpenButton"));
            EngineHost.RunFrames(20);   // the roulette still turning
            GameFixture.Click(close);
            EngineHost.RunSeconds(3);
            // Second case: closed 20 frames after the press, with the roulette still turning;
            // still exactly one reward.
            WonOne(game, before, 1);
            // Both crates are used up, one per spin.
            Assert.Equal(0, Crates(game, 1));
            NoErrors();
        }
    }
}
