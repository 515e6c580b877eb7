/*
 * Drives the craft and technology panels the way a player does. Boot seeds a known account, writes
 * a saved technology list when one is needed, and waits for the spawn; the helpers then find panel
 * parts by path and send clicks or pointer events to them. Timers run on EngineHost time
 * (RunSeconds, RunFrames), so the remaining seconds, the prices and the finished items can be
 * checked at set moments. Several facts save with SaveByPause and restart with Start to show what
 * survives a restart, or change the server's clock or stop the server to test time taken from it.
 */
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Craft
{
    /// <summary>Jobs 21-23 of JOBS.md (craft, finishing a craft early, technologies), each from its start, and the rules of issue 8.</summary>
    public class CraftTests
    {
        /// <summary>A known account (77 gold, 5 tech coins, level 1) spawned at home, with technologies learned or built before when given.</summary>
        internal static Game Boot(GameFixture f, int[] built = null, int learned = 0)
        {
            // Written before Start, so the boot downloads this account rather than creating a new
            // one.
            f.SeedPlayer();
            // The list is written only when asked for, which leaves it unset on the server for the
            // plain boot. Each of the ids 101 to 104 gets state 3 when it is in built, 1 when it
            // equals learned, and 0 otherwise. For example, built {101} with learned 102 writes 3,
            // 1, 0, 0, and an id that is both built and learned is written as 3.
            if (built != null || learned != 0)
                f.server.Put("tech-list", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"playerTechList\":["
                    + string.Join(",", new[] { 101, 102, 103, 104 }.Select(id => "{\"id\":" + id + ",\"technologyState\":"
                        + (built != null && built.Contains(id) ? 3 : id == learned ? 1 : 0) + "}"))
                    + "],\"inBuilding\":false,\"idCurrentBuildingTech\":0}");
            Game game = f.Start();
            f.RunUntilSpawned();
            return game;
        }

        /// <summary>
        /// Adds the items through the shop's reward path.
        /// </summary>
        internal static void Give(Game game, string item, int count) => game.gameManager.GetComponent<ShoppingManager>().AddReward(item, true, count);

        /// <summary>
        /// Adds up the count over all slots holding the item, so a stack split over several slots
        /// counts once in full; it is 0 when no slot has the item.
        /// </summary>
        internal static int Count(Game game, string item) => game.player.playerInventory.inventorySlots.Where(s => s.ItemName == item).Sum(s => s.CurrentCount);

        /// <summary>
        /// Fails with the missing path in the message rather than a NullReferenceException further
        /// on.
        /// </summary>
        internal static Transform Part(Transform panel, string path) => panel.Find(path) ?? throw new System.Exception("no " + path);

        internal static Button ButtonAt(Transform panel, string path) => Part(panel, path).GetComponent<Button>();

        internal static void Click(Transform panel, string path) => GameFixture.Click(ButtonAt(panel, path));

        /// <summary>
        /// The assert makes sure the target has a handler for the event, so a press on a wrong
        /// object fails here.
        /// </summary>
        internal static void Press<T>(GameObject target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
            => Assert.True(ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), handler));

        internal static CraftQueueController Queue(Game game) => game.player.GetComponent<CraftQueueController>();

        /// <summary>Opens the craft panel on a table and clicks the recipe of the item.</summary>
        internal static Transform OpenRecipe(Game game, string tab, string item)
        {
            game.ui.ShowCraftPannel();
            Transform panel = game.ui.CraftPannel;
            Click(panel, "Tabs/" + tab + "Tab");
            // One frame lets the recipe list be rebuilt for the new tab before the recipe is
            // searched for; Single then fails if the recipe is missing or shown twice.
            EngineHost.Frame();
            RecipeDisplayer cell = Part(panel, "Recipes").GetComponentsInChildren<RecipeDisplayer>().Single(r => r.recipe.Name == item);
            Press(cell.gameObject, ExecuteEvents.pointerClickHandler);
            return panel;
        }

        /// <summary>Crafts ten ropes (a 100 s craft) from the craft panel, one second in.</summary>
        internal static Transform CraftTenRopes(Game game)
        {
            Give(game, "Fiber", 30);
            Transform panel = OpenRecipe(game, "Materials", "Rope");
            // Nine clicks take the counter from 1 to 10.
            for (int i = 1; i < 10; i++) Click(panel, "Details/Counter/Plus");
            Click(panel, "Details/CraftButton");
            // After one second in, the queue's timer reads about 98 to 99 of the 100 s.
            EngineHost.RunSeconds(1);
            return panel;
        }

        [Fact]
        public void Job21_ACraftSpendsItsComponentsCountsDownLandsInAReadySlotAndATapMovesItIntoTheInventory()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            Give(game, "Fiber", 7);
            Transform panel = OpenRecipe(game, "Materials", "Rope");
            Click(panel, "Details/Counter/Plus");
            // Two ropes take 00:20, so 10 s each, and need 6 fiber, so 3 each.
            Assert.Equal("00:20", Part(panel, "Details/Time").GetComponent<Text>().text);
            Assert.Equal("/6", Part(panel, "Details/Components/Component0/Count/Max").GetComponent<Text>().text);

            GameObject fiber = Part(panel, "Details/Components/Component0").gameObject;
            Press(fiber, ExecuteEvents.pointerDownHandler);
            ShowDescriptionOfItem description = Part(game.ui.backDeffInterface, "CraftDescription").GetComponent<ShowDescriptionOfItem>();
            Assert.Equal(("Fiber", "Plant fiber for ropes and hats."), (description.nameText.text, description.descriptionText.text));
            Press(fiber, ExecuteEvents.pointerUpHandler);
            Assert.False(description.gameObject.activeSelf);

            Click(panel, "Details/CraftButton");
            // 7 fiber minus 6 leaves 1, so the components are spent as soon as the craft starts.
            Assert.Equal(1, Count(game, "Fiber"));
            ItemInCraft current = Queue(game).craftQueue[0];
            // Rope is item 4: two in the queue for 20 s.
            Assert.Equal((4, 2, 20), (current.itemID, current.countToCraft, current.timeToCraft));
            // The craft quest counts both ropes when the craft starts, before any rope is made.
            Assert.Equal(2, game.assets.questsController.playerQuests.quests.Single(q => q.quest.name == "q_craft_rope").progress);

            InventorySlot ready = Queue(game).readyItems[0];
            f.RunUntil(() => ready.ItemName == "Rope", "the rope in a ready slot");
            Assert.Equal(2, ready.CurrentCount);
            // Item id -1 marks the queue slot as empty once the rope has moved to a ready slot.
            Assert.Equal(-1, Queue(game).craftQueue[0].itemID);
            NotificationIcon badge = game.ui.GetComponentInChildren<NotificationIcon>(true);
            // The badge counts ready slots, and one slot holds both ropes.
            Assert.Equal("1", badge.countText.text);

            Press(Part(panel, "ReadyItems/Ready0/Touch").gameObject, ExecuteEvents.pointerDownHandler);
            Assert.Equal(2, Count(game, "Rope"));
            Assert.True(ready.IsEmpty);
            Assert.False(Part(panel, "ReadyItems/Ready0/Touch").gameObject.activeSelf);
            Assert.False(badge.gameObject.activeSelf);
        }

        [Fact]
        public void Job22_TheCraftAdShortensTheCraftAndTheSkipFinishesItForExactlyItsPriceInGold()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            Transform panel = CraftTenRopes(game);
            ItemInCraft current = Queue(game).craftQueue[0];
            // After one second, 98 to 99 s of the 100 are left.
            Assert.InRange(current.timeToCraft, 98, 99);

            Click(panel, "Queue/AdButton");
            // The ad cuts 60 s, leaving 38 to 39.
            Assert.InRange(current.timeToCraft, 38, 39);
            // Sets the gold from 77 to exactly 4, the skip's price, to show that the price alone
            // is enough.
            game.assets.playerStatsSO.ChangeGoldCoin(4 - 77);
            // One frame updates the price label before it is read.
            EngineHost.Frame();
            Assert.Equal("4", Part(panel, "Queue/SkipButton/Price").GetComponent<Text>().text);
            Click(panel, "Queue/SkipButton");
            Transform popUp = game.ui.GetComponent<PopUpController>().confirmButton;
            Assert.True(popUp.gameObject.activeInHierarchy);
            // The gold is spent only after the pop-up's confirm.
            GameFixture.Click(popUp.GetComponent<Button>());

            Assert.Equal(0, game.player.currentPlayerStats.goldCoin);
            InventorySlot ready = Queue(game).readyItems[0];
            // The skipped craft finishes within 30 frames, well before its timer would.
            f.RunUntil(() => ready.ItemName == "Rope", "the skipped rope in a ready slot", 30);
            Assert.Equal(10, ready.CurrentCount);
        }

        [Fact]
        public void Job23_ATechnologyLearnedForTechCoinsBuildsOnTheServerTimerAndItsBuildingStandsAtHomeAlsoAfterARestart()
        {
            using var f = new GameFixture();
            // Saved while the tree held one technology: the three added since are not learned.
            f.server.Put("tech-list", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"playerTechList\":[{\"id\":101,\"technologyState\":0}]}");
            Game game = Boot(f);
            // Technologies missing from the saved list start as not learned.
            Assert.Equal(TechnologyState.NotLearned, game.player.GetComponent<PlayerTechnologies>().StateTechnology(104));
            Give(game, "Wood", 5);
            Give(game, "Stone", 5);
            game.ui.ShowTechPannel();
            Transform panel = game.ui.technologiesPanel;
            TechnologyDisplayer card = Part(panel, "Cards/Content").GetComponentInChildren<TechnologyDisplayer>();
            Assert.Equal(101, card.recipe.ItemID);
            // The branch's four technologies as stars, none built yet.
            Assert.Equal((4, 0), (card.allStarImages.Count(s => s.gameObject.activeSelf), card.buildStarImages.Count(s => s.gameObject.activeSelf)));
            Press(card.gameObject, ExecuteEvents.pointerClickHandler);
            // Building is locked until the technology is learned.
            Assert.False(ButtonAt(panel, "Details/BuildButton").interactable);

            Click(panel, "Details/LearnButton");
            // Learning costs one tech coin: 5 to 4.
            Assert.Equal(4, game.player.currentPlayerStats.techCoin);
            Assert.True(game.assets.playerStatsSO.IsLearned(101));
            object built = null;
            PlayerTechnologies technologies = game.player.GetComponent<PlayerTechnologies>();
            technologies.onBuildEvent += (sender, e) => built = e;
            Click(panel, "Details/BuildButton");
            // The build spends all 5 wood and 5 stone at once.
            Assert.Equal(0, Count(game, "Wood") + Count(game, "Stone"));
            f.RunUntil(() => Part(panel, "TimerPanel").gameObject.activeSelf, "the timer panel");
            EngineHost.RunSeconds(10);
            // After 10 s about 50 s are left, so the build takes about 60 s.
            Assert.InRange(technologies.timeToBuild, 49, 51);
            // The timer text is "00:" followed by the whole seconds left, which holds because
            // fewer than 60 remain.
            Assert.Equal("00:" + technologies.timeToBuild, Part(panel, "TimerPanel/Timer").GetComponent<Text>().text);
            Assert.Null(GameObject.Find("Workbench(Clone)"));

            // The 1100-frame limit lets the rest of the build run out.
            f.RunUntil(() => game.assets.playerStatsSO.IsBuild(101), "the workbench built", 1100);
            TechQuestEventArgs quest = Assert.IsType<TechQuestEventArgs>(built);
            Assert.Equal((QuestType.Build, 101), (quest.questType, quest.techID));
            Assert.NotNull(GameObject.Find("Workbench(Clone)"));
            Assert.False(Part(panel, "TimerPanel").gameObject.activeSelf);

            f.SaveByPause();
            // The restart follows the save, so the built state has been uploaded by then.
            game = f.Start();
            f.RunUntilSpawned();
            f.RunUntil(() => GameObject.Find("Workbench(Clone)") != null, "the workbench at home after a restart", 5);
            // The building is put at the first building spot's set position.
            Assert.Equal(Prefabs.Buildings[0].at, GameObject.Find("Workbench(Clone)").transform.position);
        }

        // Crafting rules

        [Fact]
        public void AnEquipmentCraftSpendsItsComponentsAndReachesTheInventoryAtFullDurability()
        {
            using var f = new GameFixture();
            // A built workbench (101) is needed for the stone axe.
            Game game = Boot(f, built: new[] { 101 });
            Give(game, "Wood", 3);
            Give(game, "Stone", 3);
            Give(game, "Rope", 1);
            Transform panel = OpenRecipe(game, "Tools", "Stone_Axe");
            // An equipment recipe shows no counter, so it is made one at a time.
            Assert.False(Part(panel, "Details/Counter").gameObject.activeSelf);
            Press(Part(panel, "Details/Components/Component3").gameObject, ExecuteEvents.pointerDownHandler);
            // The fourth component cell is the workbench the recipe needs, and pressing it shows
            // the workbench's name.
            Assert.Equal("Workbench", Part(game.ui.backDeffInterface, "CraftDescription/Name").GetComponent<Text>().text);
            Click(panel, "Details/CraftButton");
            Assert.Equal(0, Count(game, "Wood") + Count(game, "Stone") + Count(game, "Rope"));

            InventorySlot ready = Queue(game).readyItems[0];
            f.RunUntil(() => ready.ItemName == "Stone_Axe", "the axe in a ready slot");
            Assert.Equal(100f, ready.currentDurability);
            Assert.True(Part(panel, "ReadyItems/Ready0/Durability").gameObject.activeSelf);
            Press(Part(panel, "ReadyItems/Ready0/Touch").gameObject, ExecuteEvents.pointerDownHandler);
            InventorySlot axe = game.player.playerInventory.inventorySlots.Single(s => s.ItemName == "Stone_Axe");
            Assert.Equal((1, 100f), (axe.CurrentCount, axe.currentDurability));
        }

        [Fact]
        public void AFullReadyAreaKeepsTheFinishedCraftWaitingUntilACellIsTaken()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            ShoppingManager shopping = game.gameManager.GetComponent<ShoppingManager>();
            // Five single wood crafts fill the ready area before the rope starts.
            for (int i = 0; i < 5; i++) shopping.AddCraft("Wood", true, 1);
            Give(game, "Fiber", 3);
            Transform panel = OpenRecipe(game, "Materials", "Rope");
            Click(panel, "Details/CraftButton");
            EngineHost.RunSeconds(15);
            ItemInCraft current = Queue(game).craftQueue[0];
            // The rope's timer has run out, but it stays in progress with nowhere to land.
            Assert.Equal((4, 0, ItemInQueueType.InProgress), (current.itemID, current.timeToCraft, current.type));
            Assert.Equal(0, Count(game, "Rope"));

            Press(Part(panel, "ReadyItems/Ready2/Touch").gameObject, ExecuteEvents.pointerDownHandler);
            // Taking the wood frees cell 2, and the rope lands there within two frames.
            Assert.Equal(1, Count(game, "Wood"));
            EngineHost.RunFrames(2);
            Assert.Equal("Rope", Queue(game).readyItems[2].ItemName);
            Assert.Equal(-1, current.itemID);
        }

        [Fact]
        public void TimeAwayCountsAgainstTheQueueAfterARestart()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            CraftTenRopes(game);
            f.SaveByPause();

            // The server's clock moves two minutes ahead, more than the ropes' remaining time of
            // about 99 s.
            f.server.ClockOffset = System.TimeSpan.FromSeconds(120);
            game = f.Start();
            f.RunUntilSpawned();
            // The game counts the time away from the server's clock, so the ropes are done within
            // 40 frames of the spawn.
            f.RunUntil(() => Queue(game).readyItems[0].ItemName == "Rope", "the rope finished while away", 40);
            Assert.Equal(10, Queue(game).readyItems[0].CurrentCount);
            Assert.Equal(-1, Queue(game).craftQueue[0].itemID);

            // Resumed with no network: the time requests fail without an error.
            f.server.Stop();
            // With the server stopped, the resume's time requests cannot be answered.
            f.SaveByPause();
            EngineHost.RunSeconds(1);
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error:"));
        }

        [Fact]
        public void WithTooLittleGoldTheSkipCannotBeUsed()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            Give(game, "Fiber", 9);
            Transform panel = OpenRecipe(game, "Materials", "Rope");
            Click(panel, "Details/Counter/Plus");
            Click(panel, "Details/Counter/Plus");
            Click(panel, "Details/CraftButton");
            EngineHost.RunSeconds(1);
            // The gold goes from 77 to 2, below the skip's price.
            game.assets.playerStatsSO.ChangeGoldCoin(2 - 77);
            EngineHost.RunSeconds(1);

            // With about 28 s of the 30 left, the price is 3, which is more than the 2 gold held.
            Assert.Equal("3", Part(panel, "Queue/SkipButton/Price").GetComponent<Text>().text);
            Assert.False(ButtonAt(panel, "Queue/SkipButton").interactable);
            Click(panel, "Queue/SkipButton");
            Assert.False(game.ui.GetComponent<PopUpController>().popUp.gameObject.activeSelf);
            Assert.Equal(2, game.player.currentPlayerStats.goldCoin);
            // The timer keeps running and no gold is spent.
            Assert.InRange(Queue(game).craftQueue[0].timeToCraft, 25, 28);
        }

        // Technology rules

        [Fact]
        public void LearningWithoutEnoughTechCoinsOffersTheCoinsWhoseConfirmOpensTheShopsGoldTab()
        {
            using var f = new GameFixture();
            Game game = Boot(f);
            // 5 minus 5 leaves no tech coins, so learning cannot be paid for.
            game.assets.playerStatsSO.ChangeTechCoin(-5);
            game.ui.ShowTechPannel();
            Click(game.ui.technologiesPanel, "Details/LearnButton");
            Assert.False(game.assets.playerStatsSO.IsLearned(101));

            PopUpController popUp = game.ui.GetComponent<PopUpController>();
            Assert.True(popUp.popUp.gameObject.activeSelf);
            // Confirming swaps the tech panel for the shop and closes the pop-up.
            GameFixture.Click(popUp.confirmButton.GetComponent<Button>());
            Assert.True(game.ui.shopPanel.gameObject.activeSelf);
            Assert.False(game.ui.technologiesPanel.gameObject.activeSelf);
            Assert.False(popUp.popUp.gameObject.activeSelf);
        }

        [Fact]
        public void ABuildSavedInProgressWhoseStartTheServerCannotGiveDoesNotFinishAtOnce()
        {
            using var f = new GameFixture();
            // The saved list marks 101 as being built but holds no start time for it.
            f.server.Put("tech-list", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"playerTechList\":[{\"id\":101,\"technologyState\":2}],"
                + "\"inBuilding\":true,\"idCurrentBuildingTech\":101}");
            Game game = Boot(f);
            // Two seconds on, the build has not been finished in one step.
            EngineHost.RunSeconds(2);
            Assert.False(game.assets.playerStatsSO.IsBuild(101));
            Assert.Null(GameObject.Find("Workbench(Clone)"));
        }

        [Fact]
        public void ABuildIsShortenedByTheAdAndFinishedForGold()
        {
            using var f = new GameFixture();
            // The workbench is built and the campfire (102) is learned, so the panel can start
            // building the campfire.
            Game game = Boot(f, built: new[] { 101 }, learned: 102);
            // The campfire needs these 8 wood and 4 stone.
            Give(game, "Wood", 8);
            Give(game, "Stone", 4);
            game.ui.ShowTechPannel();
            Transform panel = game.ui.technologiesPanel;
            Click(panel, "Details/BuildButton");
            PlayerTechnologies technologies = game.player.GetComponent<PlayerTechnologies>();
            f.RunUntil(() => Part(panel, "TimerPanel").gameObject.activeSelf, "the timer panel");
            EngineHost.Frame();
            // After a frame, 118 to 120 s are left, so the build takes about 120 s.
            Assert.InRange(technologies.timeToBuild, 118, 120);

            Click(panel, "TimerPanel/AdButton");
            // The ad leaves 60 s or less within 20 frames.
            f.RunUntil(() => technologies.timeToBuild <= 60, "the build shortened by the ad", 20);
            EngineHost.Frame();
            // The cost is the seconds left over 6, cut down to a whole number: for example, 60 s
            // gives 10 gold and 57 s gives 9.
            int cost = (int)(technologies.timeToBuild / 6f);
            Assert.Equal(cost.ToString(), Part(panel, "TimerPanel/GoldButton/Cost").GetComponent<Text>().text);
            Click(panel, "TimerPanel/GoldButton");
            GameFixture.Click(game.ui.GetComponent<PopUpController>().confirmButton.GetComponent<Button>());

            // The confirm takes exactly that cost from the 77 gold and finishes the build at once.
            Assert.Equal(77 - cost, game.player.currentPlayerStats.goldCoin);
            Assert.True(game.assets.playerStatsSO.IsBuild(102));
            Assert.NotNull(GameObject.Find("Campfire(Clone)"));
            Assert.False(Part(panel, "TimerPanel").gameObject.activeSelf);
        }
    }
}
