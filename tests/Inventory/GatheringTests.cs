using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests.InventoryArea
{
    /// <summary>Jobs 17-20 (issue 7) from the collect button, in the example's home scene.</summary>
    public class GatheringTests
    {
        [Fact]
        public void Job17_GatheringNeedsTheToolTakesHitsAndGivesLootExperienceQuestProgressAndANotice()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            GatheringContent g = d.game.scenes.gathering;
            CollectableGameObject tree = g.tree.resource.GetComponent<CollectableGameObject>();

            d.StandBeside(tree);
            Assert.Equal("collect_axe", d.ui.mainGameInterface.Find("CollectButton/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.True(d.ui.mainGameInterface.Find("CollectButton/Active").gameObject.activeSelf);
            d.Collect();
            Assert.Contains(d.notices, n => n.type == NotificationType.NoInstrument);
            Assert.Equal(0, d.Count("Wood"));
            Assert.True(tree.gameObject.activeSelf);

            d.Grant("Stone_Axe", 1);
            long exp = d.game.player.currentPlayerStats.playerCurrentExperience;
            d.Collect();
            Assert.Equal(4, d.Count("Wood"));
            Assert.False(tree.gameObject.activeSelf);
            Assert.Equal(exp + 5, d.game.player.currentPlayerStats.playerCurrentExperience);
            Assert.Contains(d.notices, n => n.type == NotificationType.Collecting && n.text == "Wood" && n.count == 4);
            Assert.Equal(4, d.game.assets.questsController.playerQuests.quests.First(q => q.quest.name == "q_collect_wood").progress);
            // the axe went into the hand for the job and back into the inventory after it
            Assert.NotNull(d.Slot("Stone_Axe"));
            Assert.True(d.inventory.EquipmentSlots.All(s => s.IsEmpty));
        }
    

        [Fact]
        public void Job18_ALootBoxOpensOnCollectItsItemsDragOutTakeAllMovesTheRestAndTheEmptyBoxGoesAway()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            DropContainer box = d.game.scenes.gathering.lootBox;
            d.StandBeside(box);
            d.Collect();
            Assert.True(d.ui.box.gameObject.activeSelf);
            ChestDisplayer panel = d.ui.box.GetComponent<ChestDisplayer>();
            Assert.Equal(new[] { "Wood", "Stone", "Coconut" }, panel.itemsView.Where(v => !v.itemSlot.IsEmpty).Select(v => v.itemSlot.ItemName));

            InventoryDriver.Drag(panel.itemsView[1], d.InventoryViews[3]);
            Assert.Equal(4, d.Count("Stone"));
            Assert.True(panel.itemsView[1].itemSlot.IsEmpty);

            InventoryDriver.Click(panel.TakeAllButton);
            Assert.Equal((5, 1), (d.Count("Wood"), d.Count("Coconut")));
            Assert.False(d.ui.box.gameObject.activeInHierarchy);
            Assert.False(box.gameObject.activeSelf);
            Assert.DoesNotContain(d.notices, n => n.type == NotificationType.Collecting);
        }

        [Fact]
        public void Job19_TheHomeChestKeepsWhatIsPutInItAcrossARestartAndGivesItBackWithTakeAll()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Wood", 6);
            d.StandBeside(d.game.scenes.level.chest);
            d.Collect();
            Assert.True(d.ui.playerChestTransform.gameObject.activeSelf && d.ui.inventory.gameObject.activeSelf);
            PlayerChestDisplayer chest = d.ui.playerChestTransform.GetComponent<PlayerChestDisplayer>();
            InventoryDriver.Click(chest.buttonController.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>());
            InventoryDriver.Drag(d.View("Wood"), chest.displayers[2]);
            Assert.Equal(0, d.Count("Wood"));
            Assert.False(d.ui.playerChestTransform.GetComponent<PlayerChestDisplayer>().TakeAllButton.interactable == false);

            d.Restart();
            InventorySlot kept = d.game.scenes.level.chest.playerChestLists[1][2];
            Assert.Equal(("Wood", 6), (kept.ItemName, kept.CurrentCount));
            d.StandBeside(d.game.scenes.level.chest);
            d.Collect();
            chest = d.ui.playerChestTransform.GetComponent<PlayerChestDisplayer>();
            InventoryDriver.Click(chest.buttonController.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>());
            InventoryDriver.Click(chest.TakeAllButton);
            Assert.Equal(6, d.Count("Wood"));
            Assert.True(kept.IsEmpty);
            Assert.Equal("6", d.View("Wood").countText.text);
        }

        [Fact]
        public void Job20_ARuinTakesItsRequiredItemsUpToTheirCountsAndBuildRestoresItForTheQuests()
        {
            using var f = new GameFixture();
            // a daily restore quest for the well (quest 6 of the content)
            f.server.Put("player-quests", f.deviceId, "{\"googleID\":\"\",\"starQuest\":{\"questControllerData\":\"{\\\"progress\\\":0}\",\"questID\":50},"
                + "\"questsData\":[{\"questControllerData\":\"{\\\"progress\\\":0}\",\"questID\":6}]}");
            var d = new InventoryDriver(f);
            d.Grant("Wood", 12);
            d.Grant("Stone", 10);
            d.Grant("Rope", 2);
            RestorableObject well = d.game.scenes.level.well;
            d.StandBeside(well);
            d.Collect();
            Assert.True(d.ui.restorableObject.gameObject.activeSelf);
            RestorableObjectDisplayer panel = d.ui.restorableObject.GetComponent<RestorableObjectDisplayer>();
            RestoreSlotItemView[] top = panel.TopGrid.GetComponentsInChildren<RestoreSlotItemView>(), bottom = panel.BottomGrid.GetComponentsInChildren<RestoreSlotItemView>();
            Assert.Equal("Well", panel.objectNameText.text);

            InventoryDriver.Drag(d.View("Wood"), top[0]);
            Assert.Equal((10, 2), (well.TopItems[0].CurrentCount, d.Count("Wood")));
            InventoryDriver.Drag(d.View("Stone"), top[0]);
            Assert.Equal(10, d.Count("Stone"));
            Assert.False(panel.BuildButton.interactable);
            InventoryDriver.Drag(d.View("Stone"), top[1]);
            InventoryDriver.Drag(d.View("Rope"), bottom[0]);
            Assert.True(panel.BuildButton.interactable);

            InventoryDriver.Click(panel.BuildButton);
            Assert.True(well.isBuilded);
            Assert.Equal("Ready", panel.BuildButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.True(d.game.assets.playerRestObjects.IsBuildDone(Scenes.Well));
            Assert.Equal(1, d.game.assets.questsController.playerQuests.quests.First(q => q.quest.name == "q_restore_well").progress);
        }
    

        [Fact]
        public void Job17_ATechCoinResourceRollsACoinAtItsLastHit()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            CollectableGameObject scrap = d.game.scenes.gathering.scrap.resource.GetComponent<CollectableGameObject>();
            int coins = d.game.player.currentPlayerStats.techCoin;
            d.StandBeside(scrap);
            d.Collect();
            Assert.False(scrap.gameObject.activeSelf);
            var roll = d.notices.Single(n => n.type == NotificationType.CollectTechCoin || n.type == NotificationType.TechCoinNotCollected);
            Assert.Equal(coins + (roll.type == NotificationType.CollectTechCoin ? 1 : 0), d.game.player.currentPlayerStats.techCoin);
        }

        [Fact]
        public void Job17_AGatheredResourceComesBackAfterItsTimerAlsoAcrossARestart()
        {
            // Away from UTC the saved start time must come back as local time (inventory S2).
            string zone = System.Environment.GetEnvironmentVariable("TZ");
            System.Environment.SetEnvironmentVariable("TZ", "Etc/GMT-3");
            System.TimeZoneInfo.ClearCachedData();
            try
            {
                using var f = new GameFixture();
                var d = new InventoryDriver(f);
                d.StandBeside(d.game.scenes.gathering.palm.resource);
                d.Collect();
                Assert.Equal(2, d.Count("Coconut"));
                Assert.False(d.game.scenes.gathering.palm.resource.gameObject.activeSelf);
                EngineHost.RunSeconds(6);   // the respawn check runs every 1 to 5 s and saves the start

                d.Restart();
                Transform palm = d.game.scenes.gathering.palm.resource;
                Assert.False(palm.gameObject.activeSelf);
                System.Threading.Thread.Sleep(4000);   // its timer: 4 s of the device's clock
                EngineHost.RunSeconds(6);
                Assert.True(palm.gameObject.activeSelf);
                d.StandBeside(palm);
                d.Collect();
                Assert.Equal(4, d.Count("Coconut"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("TZ", zone);
                System.TimeZoneInfo.ClearCachedData();
            }
        }
    

        [Fact]
        public void Detector_KeepsItsTargetUntilAnotherIsNearerByHalfAUnit()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            Example.LevelScene home = d.game.scenes.level;
            ResourceDetector detector = d.game.player.GetComponent<ResourceDetector>();
            NavMeshAgent agent = d.game.player.GetComponent<NavMeshAgent>();
            agent.Warp(new Vector3(-2, 0, 3));
            EngineHost.RunFrames(10);
            Assert.Equal(home.well.transform, detector.currentResource);
            agent.Warp(new Vector3(0.2f, 0, 3));   // the chest 2.8 away, the well 3.2
            EngineHost.RunFrames(10);
            Assert.Equal(home.well.transform, detector.currentResource);
            agent.Warp(new Vector3(0.5f, 0, 3));
            EngineHost.RunFrames(10);
            Assert.Equal(home.chest.transform, detector.currentResource);
        }
    }
}
