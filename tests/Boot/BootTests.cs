using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Boot
{
    /// <summary>Jobs 1-6 of JOBS.md, each from its start, through the example's builders against the server stand-in.</summary>
    public class BootTests
    {
        [Fact]
        public void Job1_BootDownloadsContentAndSpawnsAKnownAccountAtHomeOrOnTheMapWhileTravelling()
        {
            using var f = new GameFixture();
            f.SeedPlayer("Bob");
            Game game = f.Start();
            f.RunUntilSpawned();

            Assert.Equal(f.deviceId, game.gameManager.currentID);
            Assert.Equal(Scenes.Home, game.currentScene);
            Assert.Equal(24, game.assets.itemsStorage.Items.Count);
            Assert.Equal("Wooden sword", game.assets.localizationDictionary.GetLocalizedValueName("Wooden_Sword", "-"));
            Assert.NotEmpty(game.assets.technologiesTree.technologies);
            Assert.NotEmpty(game.assets.plotStorage.quests);
            Assert.Equal("Bob", game.player.currentPlayerStats.playerName);
            Assert.Equal(77, game.player.currentPlayerStats.goldCoin);
            Assert.Equal(game.scenes.level.mapPoint.transform.position, game.player.transform.position);
            Assert.NotNull(Object.FindObjectOfType<BllodController>());
            Assert.True(game.ui.mainGameInterface.gameObject.activeSelf);
            Assert.False(game.boot.loadingPanel.activeSelf);
            Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error:"));

            // Reseeds the same account as travelling and starts again on the same fixture, so this
            // second spawn must land on the global map instead of home.
            f.SeedPlayer("Bob", travelling: true);
            game = f.Start();
            f.RunUntilSpawned();
            Assert.Equal(Scenes.GlobalMap, game.currentScene);
            Assert.True(game.ui.globalMapInterface.gameObject.activeSelf);
            Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error:"));
        }

        [Fact]
        public void Job2_AnotherServerVersionRaisesTheOldVersionScreenAndNothingLoads()
        {
            using var f = new GameFixture();
            // Gives the server a version the client is expected to reject.
            f.server.Version = "0.9";
            Game game = f.Start();
            f.RunUntil(() => game.boot.oldVersionPanel.activeSelf, "the old-version panel");
            // Keeps running 200 frames after the panel appears, so a load started late would still
            // show up in the asserts below.
            EngineHost.RunFrames(200);

            // sceneCount leaves out persistent scenes, so 1 means no scene beyond the first one
            // was loaded.
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.Empty(game.assets.itemsStorage.Items);
            // Treats null and empty alike as no device id having been set.
            Assert.Equal("", game.gameManager.currentID ?? "");
            Assert.False(game.boot.networkErrorPanel.activeSelf);
            Assert.False(game.boot.loadingPanel.activeSelf);
        }

        [Fact]
        public void Job3_ANewDeviceGoesThroughTheIntroAndTheCharacterCreationIntoTheHomeScene()
        {
            using var f = new GameFixture();
            Game game = f.Start();
            f.RunUntilScene(Scenes.Promo);
            Assert.Null(game.player);
            // The server holds no player record until the confirm button below posts one.
            Assert.Null(f.server.Get("player", f.deviceId));

            GameFixture.Click(game.scenes.promo.continueButton);
            f.RunUntilScene(Scenes.CharacterCreation);
            CreationScene c = game.scenes.creation;
            GameFixture.Click(c.womanButton);
            GameFixture.Click(c.inventorButton);
            c.nameInput.text = "Ann";
            GameFixture.Click(c.confirmButton);
            f.RunUntilSpawned();

            string posted = f.server.Get("player", f.deviceId);
            // Parses the posted JSON back so the stored fields are checked, not just the in-game
            // state; choosing the woman button must store playerGender as false.
            PlayerStats stats = JsonUtility.FromJson<PlayerStats>(posted);
            Assert.Equal(f.deviceId, stats.googleID);
            Assert.Equal("Ann", stats.playerName);
            Assert.False(stats.playerGender);
            Assert.Equal(PlayerClass.Inventor, stats.playerClass);
            Assert.Equal(Scenes.Home, game.currentScene);
            Assert.Equal("Ann", game.player.currentPlayerStats.playerName);
            Assert.True(game.player.womanModel.activeSelf);
            Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error:"));
        }

        [Fact]
        public void Job4_InventoryEquipmentChestAndRestorableObjectComeBackAfterARestart()
        {
            using var f = new GameFixture();
            f.CreateAccount("Cid");
            Game game = f.game;
            Inventory inventory = game.player.playerInventory;
            BaseItemInfo Item(string name) => game.assets.itemsStorage.Items.First(i => i.Name == name);
            ShoppingManager grants = game.gameManager.GetComponent<ShoppingManager>();
            // Grants 8 wood, 5 stone and 2 coconuts. After the two moves below, all 5 stones sit
            // in the chest's first slot and all 8 wood in the well, so the reloaded inventory
            // should hold only the 2 coconuts.
            grants.AddReward("Wood", true, 8);
            grants.AddReward("Stone", true, 5);
            grants.AddReward("Coconut", true, 2);
            inventory.AddItemToEquipmentByID(Item("Stone_Axe").Id);
            game.assets.playerStatsSO.ChangeGoldCoin(-20);
            // The drops a drag makes: the stones onto the chest's first slot, the wood into the well.
            inventory.inventorySlots.First(s => s.ItemName == "Stone").MergeSlots(game.scenes.level.chest.playerChestLists[0][0]);
            game.scenes.level.well.TopItems[0].MergeSlots(inventory.inventorySlots.First(s => s.ItemName == "Wood"));
            // The restart below must find what this save put on the server.
            f.SaveByPause();

            game = f.Start();
            f.RunUntilSpawned();
            List<InventorySlot> slots = game.player.playerInventory.inventorySlots;
            Assert.Equal(2, slots.Where(s => s.ItemName == "Coconut").Sum(s => s.CurrentCount));
            Assert.DoesNotContain(slots, s => s.ItemName == "Wood" || s.ItemName == "Stone");
            Assert.Contains(game.player.playerInventory.EquipmentSlots, s => s.ItemName == "Stone_Axe");
            // 30 is the gold left after the -20 change above, so this shows the change was saved.
            Assert.Equal(30, game.player.currentPlayerStats.goldCoin);
            InventorySlot chestSlot = game.scenes.level.chest.playerChestLists[0][0];
            Assert.Equal(("Stone", 5), (chestSlot.ItemName, chestSlot.CurrentCount));
            InventorySlot wellSlot = game.scenes.level.well.TopItems[0];
            Assert.Equal(("Wood", 8), (wellSlot.ItemName, wellSlot.CurrentCount));

            // A save with fewer entries than the inventory has slots (made before it grew) loads too.
            AllSlotData saved = JsonUtility.FromJson<AllSlotData>(f.server.Get("inventory", f.deviceId));
            // Cuts the saved slot array down to the default inventory size. The coconuts must lie
            // within the kept entries for the sum of 2 to hold afterwards.
            saved.slotsData = saved.slotsData.Take(Inventory.defaultInventorySize).ToArray();
            f.server.Put("inventory", f.deviceId, JsonUtility.ToJson(saved));
            game = f.Start();
            f.RunUntilSpawned();
            Assert.Equal(2, game.player.playerInventory.inventorySlots.Where(s => s.ItemName == "Coconut").Sum(s => s.CurrentCount));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Job5_AServerThatAnswersTrueOrGoesAwayLeadsToTheNetworkErrorScene(bool goesAway)
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            Game game = f.Start();
            f.RunUntilSpawned();
            // Runs 30 seconds of a healthy session first, showing the home scene holds before the
            // fault is introduced.
            EngineHost.RunSeconds(30);
            Assert.Equal(Scenes.Home, game.currentScene);

            // Either the server stops answering or its online check answers true; both cases must
            // end in the network error scene.
            if (goesAway) f.server.Stop();
            else f.server.OnlineAnswer = true;
            f.RunUntilScene(Scenes.NetworkError);
            Assert.True(game.boot.networkErrorPanel.activeSelf);
            // Requires the engine clock to be past 40 seconds when the error scene is reached,
            // which limits how soon after the fault the switch may happen.
            Assert.True(EngineHost.Time > 40);
        }

        [Fact]
        public void Job6_TheLoadingScreenShowsATipAndTheProgressAndHidesAfterTheSpawn()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            Game game = f.Start();
            f.RunUntilSpawned();

            // Starts a scene change from home; the loading panel is checked at once, before any
            // frame runs.
            game.gameManager.LoadingScene(Scenes.Jungle);
            BootScene boot = game.boot;
            Assert.True(boot.loadingPanel.activeSelf);
            string[] tips = { "Crafting", "Food and water", "Raft" };
            Assert.Contains(boot.loading.presentationName.text, tips);
            Assert.NotEqual("not localized", boot.loading.presentationDescription.text);
            // Each loading icon's sprite name must match the name of an item in the downloaded
            // catalogue.
            string[] icons = boot.loading.iconContainer.GetComponentsInChildren<LoadingScreenItem>().Select(i => i.itemImage.sprite.name).ToArray();
            Assert.NotEmpty(icons);
            Assert.All(icons, name => Assert.Contains(game.assets.itemsStorage.Items, item => item.Name == name));

            var shown = new List<string>();
            // The condition records the percentage text each time it is checked, so shown holds
            // the whole sequence up to the spawn. That sequence must contain some value other than
            // 0% and 100%, and it must end at 100%.
            f.RunUntil(() => { shown.Add(boot.loading.loadingPercent.text); return game.spawned; }, "the spawn in the jungle");
            Assert.Equal(Scenes.Jungle, game.currentScene);
            Assert.Contains(shown, p => p != "0%" && p != "100%");
            Assert.Equal("100%", shown.Last());
            Assert.Equal(1f, boot.loading.loadingBar.fillAmount);
            Assert.False(boot.loadingPanel.activeSelf);
        }
    }
}
