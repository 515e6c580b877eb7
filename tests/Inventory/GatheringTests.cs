/*
 * Plays gathering, loot boxes, the home chest and ruin restoring from the collect button, using
 * InventoryDriver to walk the player beside an object and press collect. Each fact then reads
 * inventory counts, notices, stats, quest progress and which scene objects remain active. Drag and
 * Click come from the static imports and act on the item views of the inventory, box, chest and
 * ruin panels. Two facts call Restart to check that a respawn timer or chest contents survive a
 * restart. The last fact moves the player along a line to test how the detector picks its current
 * target.
 */
using System;
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Player.Play;
using static Tests.InventoryArea.InventoryDriver;

namespace Tests.InventoryArea
{
    /// <summary>Jobs 17-20 (issue 7) from the collect button, in the example's home scene, then the detector's rule.</summary>
    public class GatheringTests
    {
        [Fact]
        public void Job17_GatheringNeedsTheToolTakesHitsGivesLootExperienceQuestProgressANoticeOrATechCoin()
        {
            using var d = new InventoryDriver();
            // The tree in the gathering scene must show the axe icon and an active collect button
            // when the player stands beside it.
            CollectableGameObject tree = d.game.scenes.gathering.tree.resource.GetComponent<CollectableGameObject>();
            d.StandBeside(tree);
            Assert.Equal("collect_axe", d.Hud("CollectButton/Icon").GetComponent<Image>().sprite.name);
            Assert.True(d.Hud("CollectButton/Active").gameObject.activeSelf);
            // Without an axe, collecting only raises NoInstrument; no wood is given and the tree
            // stays active.
            d.Collect();
            Assert.Contains(d.notices, n => n.type == NotificationType.NoInstrument);
            Assert.True(d.Count("Wood") == 0 && tree.gameObject.activeSelf);

            // Once an axe is granted, one Collect gathers the tree out: 4 wood, the tree hidden, 5
            // more experience, a Collecting notice for 4 Wood and 4 progress on the wood quest.
            d.Grant("Stone_Axe", 1);
            long exp = d.stats.playerCurrentExperience;
            d.Collect();
            Assert.Equal((4, false, exp + 5), (d.Count("Wood"), tree.gameObject.activeSelf, d.stats.playerCurrentExperience));
            Assert.Contains(d.notices, n => n == (NotificationType.Collecting, "Wood", 4));
            Assert.Equal(4, d.game.assets.questsController.playerQuests.quests.First(q => q.quest.name == "q_collect_wood").progress);
            // the axe came into the hand for the job and went back
            Assert.True(d.Slot("Stone_Axe") != null && d.inventory.EquipmentSlots.All(s => s.IsEmpty));

            // a tech-coin resource rolls its coin at its last hit
            CollectableGameObject scrap = d.game.scenes.gathering.scrap.resource.GetComponent<CollectableGameObject>();
            // The coin roll is random, so Single accepts exactly one of the two roll notices and
            // the expected coin count follows it; with 3 coins before, CollectTechCoin expects 4
            // and TechCoinNotCollected expects 3.
            int coins = d.stats.techCoin;
            d.StandBeside(scrap);
            d.Collect();
            var roll = d.notices.Single(n => n.type == NotificationType.CollectTechCoin || n.type == NotificationType.TechCoinNotCollected);
            Assert.Equal((coins + (roll.type == NotificationType.CollectTechCoin ? 1 : 0), false), (d.stats.techCoin, scrap.gameObject.activeSelf));
        }

        [Fact]
        public void Job17_AGatheredResourceComesBackAfterItsTimerAlsoAcrossARestart()
        {
            // Away from UTC the saved start time must come back as local time (inventory S2).
            string zone = Environment.GetEnvironmentVariable("TZ");
            // Etc/GMT-3 is UTC+3, because the Etc names invert the sign; ClearCachedData makes
            // TimeZoneInfo.Local read the new TZ.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT-3");
            TimeZoneInfo.ClearCachedData();
            try
            {
                using var d = new InventoryDriver();
                d.StandBeside(d.game.scenes.gathering.palm.resource);
                d.Collect();
                // One gathering of the palm gives 2 coconuts, so after it respawns and is gathered
                // again the count is 4.
                Assert.Equal(2, d.Count("Coconut"));
                EngineHost.RunSeconds(6);   // the respawn check runs every 1 to 5 s and saves the start

                d.Restart();
                Transform palm = d.game.scenes.gathering.palm.resource;
                // After the restart the palm must still be gathered, which shows the saved start
                // time was loaded.
                Assert.False(palm.gameObject.activeSelf);
                System.Threading.Thread.Sleep(4000);   // its timer: 4 s of the device's clock
                // After the real-clock wait, 6 engine seconds let the respawn check run at least
                // once before the palm is used.
                EngineHost.RunSeconds(6);
                d.StandBeside(palm);
                d.Collect();
                Assert.Equal(4, d.Count("Coconut"));
            }
            finally
            {
                // SetEnvironmentVariable with null removes the variable, so an unset TZ is
                // restored as unset.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void Job18_ALootBoxOpensItsItemsDragOutTakeAllMovesTheRestAndTheEmptyBoxGoesAway()
        {
            using var d = new InventoryDriver();
            DropContainer box = d.game.scenes.gathering.lootBox;
            d.StandBeside(box);
            d.Collect();
            ChestDisplayer panel = d.ui.box.GetComponent<ChestDisplayer>();
            Assert.True(panel.gameObject.activeInHierarchy);
            // The box's non-empty slots must hold Wood, Stone and Coconut in that order.
            Assert.Equal(new[] { "Wood", "Stone", "Coconut" }, panel.itemsView.Where(v => !v.itemSlot.IsEmpty).Select(v => v.itemSlot.ItemName));

            // Dragging the box's stone onto inventory view 3 moves the whole stack and empties
            // that box slot.
            Drag(panel.itemsView[1], d.Views[3]);
            Assert.Equal((4, true), (d.Count("Stone"), panel.itemsView[1].itemSlot.IsEmpty));
            Click(panel.TakeAllButton);
            Assert.Equal((5, 1), (d.Count("Wood"), d.Count("Coconut")));
            // Take all empties the box, which closes the panel and deactivates the box object.
            Assert.False(panel.gameObject.activeInHierarchy || box.gameObject.activeSelf);
        }

        [Fact]
        public void Job19_TheHomeChestKeepsWhatIsPutInItAcrossARestartAndTakeAllGivesItBack()
        {
            using var d = new InventoryDriver(items: new[] { ("Wood", 6) });
            // Walks to the chest, opens it with collect and switches to its second page; Restart
            // builds new objects, so the chest is looked up again on each call.
            PlayerChestDisplayer OpenPage2()
            {
                d.StandBeside(d.game.scenes.level.chest);
                d.Collect();
                PlayerChestDisplayer chest = d.ui.playerChestTransform.GetComponent<PlayerChestDisplayer>();
                Click(chest.buttonController.transform.GetChild(1));
                return chest;
            }
            PlayerChestDisplayer page = OpenPage2();
            // Page 2, slot 2 in the view matches playerChestLists[1][2] below, because the list
            // indices start at zero.
            Drag(d.View("Wood"), page.displayers[2]);
            Assert.True(d.ui.inventory.gameObject.activeSelf && d.Count("Wood") == 0);

            d.Restart();
            InventorySlot kept = d.game.scenes.level.chest.playerChestLists[1][2];
            Assert.Equal(("Wood", 6), (kept.ItemName, kept.CurrentCount));
            Click(OpenPage2().TakeAllButton);
            // Take all must return the 6 wood, empty the chest slot and refresh the inventory
            // view's count label.
            Assert.Equal((6, true, "6"), (d.Count("Wood"), kept.IsEmpty, d.View("Wood").countText.text));
        }

        [Fact]
        public void Job20_ARuinTakesItsRequiredItemsUpToTheirCountsAndBuildRestoresItForTheQuests()
        {
            using var f = new GameFixture();
            // a daily quest to restore the well (quest 6 of the content)
            const string progress0 = "{\"questControllerData\":\"{\\\"progress\\\":0}\",\"questID\":";
            // progress0 holds a quest controller as a nested JSON string with progress 0; closing
            // it with an id and a brace gives whole quest records, for example progress0 + "6}"
            // gives quest 6 at progress 0.
            f.server.Put("player-quests", f.deviceId, "{\"starQuest\":" + progress0 + "50},\"plotQuest\":" + progress0 + "100},\"questsData\":[" + progress0 + "6}]}");
            var d = new InventoryDriver(f);
            d.Grant("Wood", 12);
            d.Grant("Stone", 10);
            d.Grant("Rope", 2);
            RestorableObject well = d.game.scenes.level.well;
            d.StandBeside(well);
            d.Collect();
            RestorableObjectDisplayer panel = d.ui.restorableObject.GetComponent<RestorableObjectDisplayer>();
            Assert.Equal(("Well", true), (panel.objectNameText.text, panel.gameObject.activeInHierarchy));
            // Top and bottom are the ruin's two grids of required-item views.
            RestoreSlotItemView[] top = panel.TopGrid.GetComponentsInChildren<RestoreSlotItemView>(), bottom = panel.BottomGrid.GetComponentsInChildren<RestoreSlotItemView>();

            // The first top slot takes only up to its required count: of 12 wood it takes 10 and
            // leaves 2.
            Drag(d.View("Wood"), top[0]);
            Assert.Equal((10, 2), (well.TopItems[0].CurrentCount, d.Count("Wood")));
            // Stone dropped on the wood slot is refused, so all 10 stones stay and Build stays
            // disabled.
            Drag(d.View("Stone"), top[0]);
            Assert.Equal((10, false), (d.Count("Stone"), panel.BuildButton.interactable));
            Drag(d.View("Stone"), top[1]);
            Drag(d.View("Rope"), bottom[0]);
            // Build becomes available only when every required slot is filled.
            Assert.True(panel.BuildButton.interactable);

            Click(panel.BuildButton);
            // Building marks the well as built, labels the button Ready and records the build
            // done, which advances the restore quest to 1.
            Assert.Equal((true, "Ready", true), (well.isBuilded, panel.BuildButton.GetComponentInChildren<Text>().text, d.game.assets.playerRestObjects.IsBuildDone(Scenes.Well)));
            Assert.Equal(1, d.game.assets.questsController.playerQuests.quests.First(q => q.quest.name == "q_restore_well").progress);
        }

        [Fact]
        public void Detector_KeepsItsTargetUntilAnotherIsNearerByHalfAUnit()
        {
            using var d = new InventoryDriver();
            LevelScene home = d.game.scenes.level;
            ResourceDetector detector = d.game.player.GetComponent<ResourceDetector>();
            // The positions are visited in order because the rule depends on the previous target.
            foreach (var (x, target) in new[] { (-2f, home.well.transform), (0.2f, home.well.transform), (0.5f, home.chest.transform) })
            {
                // At x = 0.2 the chest is nearer by 0.4, less than the half-unit margin, so the
                // well stays; at 0.5 the chest takes over.
                Warp(d.game.player, new Vector3(x, 0, 3));   // at 0.2 the chest is 2.8 away, the well 3.2
                // Ten frames give the detector time to update after each warp.
                EngineHost.RunFrames(10);
                Assert.Equal(target, detector.currentResource);
            }
        }
    }
}
