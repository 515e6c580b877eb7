/*
 * Drives the game's user interface end to end with xUnit. Each fact builds a GameFixture with a
 * seeded player named Bob, starts the game and waits for the spawn. It then presses buttons found
 * by their hierarchy path under game.ui and asserts on the texts, active flags and player stats
 * those presses change. Spawned, Part, Click, Shown and NoErrors are shared by all five facts, and
 * each fact ends by checking the engine log for errors. One fact saves, quits and starts the game
 * again to check what survives a restart.
 */
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests.Interface
{
    /// <summary>Jobs 31-35 of JOBS.md (issue 12), each from its start, through the example's builders against the server stand-in.</summary>
    public class InterfaceTests
    {
        /// <summary>
        /// Returns the fixture so the caller's using disposes it, and hands the running game back
        /// through the out parameter. With crates above zero it stores a player-rewards record
        /// keyed by the device id before Start, holding one chest entry with chestID 1 and that
        /// count; for example, crates: 1 writes count 1.
        /// </summary>
        private static GameFixture Spawned(out Game game, int crates = 0)
        {
            var f = new GameFixture();
            f.SeedPlayer("Bob");
            if (crates > 0)
                f.server.Put("player-rewards", f.deviceId, "{\"googleID\":\"" + f.deviceId + "\",\"allChestDatas\":[{\"count\":" + crates + ",\"chestID\":1}]}");
            // Seeding happens before Start, so the player and any rewards record are already on
            // the server when the game starts.
            game = f.Start();
            // Waiting here means every fact begins with a spawned player and a built interface.
            f.RunUntilSpawned();
            return f;
        }

        /// <summary>
        /// Transform.Find returns null for a path that does not exist, so a mistyped path fails the
        /// test here with a NullReferenceException from GetComponent.
        /// </summary>
        private static T Part<T>(Game game, string path) => game.ui.transform.Find(path).GetComponent<T>();

        private static void Click(Game game, string path) => GameFixture.Click(Part<Button>(game, path));

        /// <summary>
        /// Reads activeSelf, the object's own flag, so it can be true while a parent is hidden; the
        /// assertions that need real visibility use activeInHierarchy instead.
        /// </summary>
        private static bool Shown(Game game, string path) => game.ui.transform.Find(path).gameObject.activeSelf;

        /// <summary>
        /// Fails the fact if any engine log line starts with "Error:", so errors that are logged
        /// but not thrown still count.
        /// </summary>
        private static void NoErrors() => Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error:"));

        [Fact]
        public void Job31_SettingsRenameSwitchSoundMusicAndLanguageCopyTheIdAndKeepThemAcrossStarts()
        {
            using GameFixture f = Spawned(out Game game);
            // Opening settings must show the current name, the device id and the sound label
            // before anything is changed.
            Click(game, Prefabs.HudSettings);
            SettingsController settings = Part<SettingsController>(game, Prefabs.SettingsPath);
            Assert.True(settings.gameObject.activeSelf);
            Assert.Equal("Bob", settings.inputField.text);
            Assert.Equal(f.deviceId, settings.idText.text);
            Assert.Equal("Sound: off", settings.soundButtonText.text);

            // The copy button must put the device id on the system clipboard, which Unity exposes
            // as GUIUtility.systemCopyBuffer.
            Click(game, Prefabs.SettingsPath + "/CopyIdButton");
            Assert.Equal(f.deviceId, GUIUtility.systemCopyBuffer);
            // Music plays from the AudioSource on the camera follower, so its isPlaying flag shows
            // whether the music button took effect.
            AudioSource music = game.boot.cameraFollower.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            // The sound button mutes the whole game through AudioListener.volume, while the music
            // button only stops the music source.
            Click(game, Prefabs.SettingsPath + "/SoundButton");
            Click(game, Prefabs.SettingsPath + "/MusicButton");
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(music.isPlaying);
            Assert.Equal("Sound: on", settings.soundButtonText.text);

            // Assigning Dropdown.value fires its onValueChanged when the value changes, and that
            // is what relocalises the title and both button labels checked next.
            settings.dropdown.value = (int)Languages.Russian;
            Text title = Part<Text>(game, Prefabs.SettingsPath + "/Title");
            Assert.Equal("Настройки", title.text);
            Assert.Equal(("Звук: вкл", "Музыка: вкл"), (settings.soundButtonText.text, settings.musicButtonText.text));

            // The typed name reaches the player stats only through the confirm button, which also
            // closes the panel.
            settings.inputField.text = "Zed";
            Click(game, Prefabs.SettingsPath + "/ConfirmButton");
            Assert.False(settings.gameObject.activeSelf);
            Assert.Equal("Zed", game.player.currentPlayerStats.playerName);

            // SaveByPause, Quit and a fresh Start simulate a restart; the two extra frames after
            // the spawn come before the saved settings are read.
            f.SaveByPause();
            EngineHost.Quit();
            game = f.Start();
            f.RunUntilSpawned();
            EngineHost.RunFrames(2);
            // Name, muted volume, stopped music and the Russian language must all survive the
            // restart.
            Assert.Equal("Zed", game.player.currentPlayerStats.playerName);
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(game.boot.cameraFollower.GetComponent<MusicSoundManager>().isPlay);
            Assert.False(game.boot.cameraFollower.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(Languages.Russian, game.assets.localizationDictionary.language);
            NoErrors();
        }

        [Fact]
        public void Job32_TheShopAndItsGoldTabShowAPurchaseIsAnsweredUnpaidAndAnApprovedOneGrantsItsGoldAndItem()
        {
            using GameFixture f = Spawned(out Game game);
            // The HUD shop button opens the shop with its tab highlighted and the items section
            // shown.
            Click(game, Prefabs.HudShop);
            Assert.True(game.ui.shopPanel.gameObject.activeInHierarchy);
            Assert.True(Part<SelectedButton>(game, "BackDeffInterface/TopButtons/ShopTab").highlight.activeSelf);
            Assert.True(Shown(game, Prefabs.ShopItems));
            // The gold tab and the items tab swap their sections, so exactly one of the two is
            // shown at a time.
            Click(game, Prefabs.ShopGoldTab);
            Assert.True(Shown(game, Prefabs.ShopCoins));
            Assert.False(Shown(game, Prefabs.ShopItems));
            Click(game, Prefabs.ShopItemsTab);
            Assert.True(Shown(game, Prefabs.ShopItems));
            // After closing, the HUD gold button must open the shop straight on the coins section;
            // activeInHierarchy checks that its parents are shown too.
            Click(game, "BackDeffInterface/CloseButton");
            Click(game, Prefabs.HudGold);
            Assert.True(game.ui.transform.Find(Prefabs.ShopCoins).gameObject.activeInHierarchy);

            // Without approval the purchase answers unpaid, so gold stays at the seeded 77.
            Click(game, Prefabs.ShopCoins + "/Buy_gold_100");
            Assert.Equal(77, game.player.currentPlayerStats.goldCoin);
            // ApproveNextPurchase lets the next purchase through, so the second press adds 100
            // gold: 77 becomes 177.
            StandInStore.ApproveNextPurchase();
            Click(game, Prefabs.ShopCoins + "/Buy_gold_100");
            Assert.Equal(177, game.player.currentPlayerStats.goldCoin);
            Click(game, Prefabs.ShopItemsTab);
            Click(game, Prefabs.ShopItems + "/Buy_big_bag");
            // The null-conditional ItemInfo?.Name makes slots whose ItemInfo is null count as
            // non-matches.
            Assert.DoesNotContain(game.player.playerInventory.inventorySlots, s => s.ItemInfo?.Name == "Big_Bag");
            StandInStore.ApproveNextPurchase();
            Click(game, Prefabs.ShopItems + "/Buy_big_bag");
            Assert.Contains(game.player.playerInventory.inventorySlots, s => s.ItemInfo?.Name == "Big_Bag");
            NoErrors();
        }

        [Fact]
        public void Job33_EachRewardedAdGivesItsRewardOnce()
        {
            using GameFixture f = Spawned(out Game game, crates: 1);
            PlayerManager pm = game.player;
            AppodealManager ads = game.ui.GetComponent<AppodealManager>();

            // The free-coin ad adds one coin to the seeded 77, giving 78.
            Click(game, Prefabs.HudGold);
            Click(game, Prefabs.FreeCoin);
            Assert.Equal(78, pm.currentPlayerStats.goldCoin);
            Click(game, "BackDeffInterface/CloseButton");

            // Power is lowered first so that the energy button offers its pop-up with choices; at
            // full power the pop-up has no confirm or cancel button (see Job35).
            pm.ChangePlayerPower(40);
            Click(game, "MainGameInterface/AddEnergyButton");
            Click(game, Prefabs.PopUpPath + "/CancelButton");
            Assert.Equal(85, pm.currentPlayerStats.playerCurrentPower);
            Assert.False(Shown(game, Prefabs.PopUpPath));

            CraftQueueController craft = pm.GetComponent<CraftQueueController>();
            // The Rope recipe is queued with 100 as its time, and two frames pass before the ad so
            // the queue entry exists.
            craft.AddToCraft(game.assets.itemsStorage.Items.First(i => i.Name == "Rope").Id, 100, 1);
            EngineHost.RunFrames(2);
            ads.CraftVideo();
            // An exact value would depend on frame timing, so InRange checks the shortened time
            // falls within 38 to 40.
            Assert.InRange(craft.craftQueue[0].timeToCraft, 38, 40);

            PlayerTechnologies tech = pm.GetComponent<PlayerTechnologies>();
            tech.StartBuildStudied(104);
            // Waiting for a positive timer proves the build has started before its ad is shown.
            f.RunUntil(() => tech.timeToBuild > 0, "a build");
            ads.BuildingVideo();
            // Waiting for the timer to drop below 560 proves the ad's cut has landed; the range
            // then allows for frames that have passed.
            f.RunUntil(() => tech.timeToBuild < 560, "the build shortened");
            Assert.InRange(tech.timeToBuild, 530, 545);

            Click(game, Prefabs.CratesButtonPath);
            Transform crate = game.ui.transform.Find(Prefabs.CratesPanelPath + "/Crates/Crate0");
            // The crate has no Button, so a pointer click is sent straight to its handlers through
            // ExecuteEvents.
            ExecuteEvents.Execute(crate.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            int items = pm.playerInventory.inventorySlots.Sum(s => s.CurrentCount);
            ads.LootBoxVideo();
            // The total item count is taken before the ad so a rise proves the crate's item
            // arrived; the rewards must then sum to zero because the one seeded crate is used.
            f.RunUntil(() => pm.playerInventory.inventorySlots.Sum(s => s.CurrentCount) > items, "the crate's item");
            Assert.Equal(0, pm.GetComponent<PlayerRewards>().rewards.Sum(r => r.count));
            Click(game, "BackDeffInterface/CloseButton");

            // A satiety hit of 1000 kills the player, which brings up the death screen and its ad
            // button.
            game.assets.playerStatsSO.TakeDamage(1000, "Satiety");
            Click(game, "BackDeffInterface/DeathScreen/WatchAdButton");
            // The check game.player != pm requires a new player object, not the dead one.
            f.RunUntil(() => game.player != null && game.player != pm && game.spawned, "the reborn player");
            Assert.Equal(Scenes.Home, game.currentScene);
            // Rebirth through the ad puts the player at home with half of the maximum HP, and the
            // gold won earlier is kept.
            Assert.Equal(game.player.currentPlayerStats.playerMaximumHP / 2, game.player.currentPlayerStats.playerCurrentHP);
            Assert.Equal(78, game.player.currentPlayerStats.goldCoin);

            // Sending a trigger enter between the player's collider and the ToMapPoint collider
            // moves the player to the global map.
            EngineHost.SendTriggerEnter(Object.FindObjectOfType<ToMapPoint>().GetComponent<Collider>(), game.player.GetComponent<Collider>());
            f.RunUntil(() => game.IsLoaded(Scenes.GlobalMap) && game.spawned, "the map");
            game.assets.playerStatsSO.SetTargetIsland(Scenes.Jungle);
            TravelController travel = game.player.GetComponent<TravelController>();
            travel.StartTravel(600);
            f.RunUntil(() => travel.timeToArrive > 0, "a trip");
            // The trip is shortened and checked the same way as the build, starting from
            // StartTravel(600).
            game.ui.GetComponent<AppodealManager>().TravelVideo();
            f.RunUntil(() => travel.timeToArrive < 560, "the trip shortened");
            Assert.InRange(travel.timeToArrive, 530, 545);
            // Seven ads are shown in this fact: free coin, energy, craft, building, loot box,
            // rebirth and travel.
            Assert.Equal(7, AppodealAds.Unity.Api.Appodeal.ShownCount);
            NoErrors();
        }

        [Fact]
        public void Job34_NotificationsQueueTheirToastsInTurnAndTheBadgeCountsReadyItems()
        {
            using GameFixture f = Spawned(out Game game);
            Transform messages = game.ui.transform.Find(Prefabs.Messages);
            // Two notifications raised in a row must queue two toasts under Messages, in the order
            // they were raised.
            game.assets.notificationEvent.Raise("2", NotificationType.NewLevel);
            game.assets.notificationEvent.Raise(3, "Wood", NotificationType.Collecting);
            Assert.Equal(2, messages.childCount);
            NotificationContainer first = messages.GetChild(0).GetComponent<NotificationContainer>();
            NotificationContainer second = messages.GetChild(1).GetComponent<NotificationContainer>();
            Assert.Equal("New level: 2", first.messageText.text);
            Assert.Equal("notification_newLevel", first.iconImage.sprite.name);
            Assert.Equal("3 x Wood collected", second.messageText.text);
            Assert.Equal("notification_collected", second.iconImage.sprite.name);

            // Unity's == reports a destroyed component as null, so these waits end when each toast
            // object is destroyed; the second toast must still exist when the first is gone.
            f.RunUntil(() => first == null, "the first toast gone");
            Assert.True(second != null);
            f.RunUntil(() => second == null, "the second toast gone");

            // The badge is hidden while no craft is ready.
            GameObject badge = game.ui.transform.Find(Prefabs.BadgePath).gameObject;
            Assert.False(badge.activeSelf);
            // Only the Rope entry is flagged true, and the badge text matches its count of 2; the
            // unflagged Stone_Axe entry changes nothing.
            game.gameManager.GetComponent<ShoppingManager>().AddCraft("Rope", true, 2);
            game.gameManager.GetComponent<ShoppingManager>().AddCraft("Stone_Axe", false, 1);
            Assert.True(badge.activeSelf);
            Assert.Equal("2", badge.GetComponentInChildren<Text>().text);
            NoErrors();
        }

        [Fact]
        public void Job35_EachTabShowsItsPanelsAndThePopUpsCloseOnConfirmOrTheirCloseButton()
        {
            using GameFixture f = Spawned(out Game game);
            InterfaceController ui = game.ui;
            // Each row lists the panels one top tab must show, in the same order as
            // Prefabs.TopTabs and the children of topButtons; the last tab shows inventory and
            // equipment together.
            Transform[][] panels = { new[] { ui.questsPannel }, new[] { ui.shopPanel }, new[] { ui.technologiesPanel }, new[] { ui.CraftPannel },
                new[] { ui.inventory, ui.equipment } };
            // Flattening the rows gives the full set of panels, so each click can check that its
            // own panels are shown and every other panel is hidden.
            Transform[] all = panels.SelectMany(p => p).ToArray();
            Click(game, Prefabs.HudShop);
            for (int i = 0; i < Prefabs.TopTabs.Length; i++)
            {
                Click(game, "BackDeffInterface/TopButtons/" + Prefabs.TopTabs[i]);
                Assert.All(all, p => Assert.Equal(panels[i].Contains(p), p.gameObject.activeSelf));
                // The selected tab button must match the child at the same index, so the loop also
                // relies on that child order.
                Assert.Equal(ui.topButtons.transform.GetChild(i).GetComponent<SelectedButton>(), ui.topButtons.currentButton);
            }
            // Closing the back interface must bring the main game interface back.
            Click(game, "BackDeffInterface/CloseButton");
            Assert.False(ui.backDeffInterface.gameObject.activeSelf);
            Assert.True(ui.mainGameInterface.gameObject.activeSelf);

            // A reward of 100 axes does not fit in the inventory, so it raises the "No space"
            // pop-up, which has a confirm button only.
            game.gameManager.GetComponent<ShoppingManager>().AddReward("Stone_Axe", false, 100);
            GameObject popUp = ui.transform.Find(Prefabs.PopUpPath).gameObject;
            Assert.True(popUp.activeSelf);
            Assert.Equal("No space", popUp.transform.Find("Subject").GetComponent<Text>().text);
            Assert.False(popUp.transform.Find("CancelButton").gameObject.activeSelf);
            Click(game, Prefabs.PopUpPath + "/ConfirmButton");
            Assert.False(popUp.activeSelf);

            // At full power the energy pop-up has neither confirm nor cancel: its close button closes it.
            Click(game, "MainGameInterface/AddEnergyButton");
            Assert.True(popUp.activeSelf);
            Assert.False(popUp.transform.Find("ConfirmButton").gameObject.activeSelf || popUp.transform.Find("CancelButton").gameObject.activeSelf);
            Click(game, Prefabs.PopUpPath + "/CloseButton");
            Assert.False(popUp.activeSelf);

            // The frame-counter label ends with "fps", and the camera follower's camera renders a
            // depth texture.
            Assert.EndsWith("fps", ui.transform.Find("FPS").GetComponent<Text>().text);
            Assert.Equal(DepthTextureMode.Depth, game.boot.cameraFollower.GetComponent<Camera>().depthTextureMode);
            NoErrors();
        }
    }
}
