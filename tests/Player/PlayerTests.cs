/*
 * Drives whole games through the engine host to check the player's rules: walking by the on-screen
 * stick, the hunger and thirst timers, power regained from server time and bought with gold,
 * experience and levels, armour and the damage display, debuffs, death and rebirth, and an attack
 * pressed during a drag. Each test owns a GameFixture in a using declaration, so its game and
 * server are disposed at the test's end, and most reach a spawned player through Play.Spawn. State
 * is changed either through the UI, by pointer events and button clicks, or directly on the stats
 * asset and the player's stats, then read back after running frames or seconds of engine time.
 */
using System;
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Player
{
    /// <summary>Jobs 7-12 of JOBS.md (issue 5), each from its start, through the example's builders, and the player's rules.</summary>
    public class PlayerTests
    {
        [Fact]
        public void Job7_ADragOnTheStickWalksThePlayerTheCameraFollowsAndTheWalkIsAnimated()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f);
            PlayerManager player = game.player;
            Vector3 start = player.transform.position;
            Animator animator = player.GetComponentInChildren<Animator>();
            GameObject zone = Play.Ui(game, "InputZone");
            // A press at (400, 300) and a drag to (500, 300) push the stick 100 pixels to the
            // right; the player walks until the release.
            Play.Pointer(zone, ExecuteEvents.pointerDownHandler, 400, 300);
            Play.Pointer(zone, ExecuteEvents.dragHandler, 500, 300);
            EngineHost.RunSeconds(1);
            // During the walk the animator's speed parameter is 4, compared to three decimal
            // places.
            Assert.Equal(4f, animator.GetFloat("speed"), 3);
            Play.Pointer(zone, ExecuteEvents.pointerUpHandler, 500, 300);
            // A few frames after the release let the walk stop and the camera follow before
            // positions are read.
            EngineHost.RunFrames(3);

            Vector3 moved = player.transform.position - start;
            // One second at speed 4 moves about 4 units along x and none along z; x is rounded to
            // whole units, z to three decimals.
            Assert.Equal((4f, 0f), (MathF.Round(moved.x), MathF.Round(moved.z, 3)));
            // The position is also written to the shared playerPosition asset, and the camera sits
            // at the player plus the cameraOffset asset.
            Assert.Equal(player.transform.position, game.assets.playerPosition.value);
            Assert.Equal(player.transform.position + game.assets.cameraOffset.value, Camera.main.transform.position);
            Assert.Equal(0f, animator.GetFloat("speed"));
        }

        [Fact]
        public void Job8_SatietyAndThirstFallOnTheirTimersAndHurtAtZero()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f);
            PlayerStats stats = game.player.currentPlayerStats;
            float spawned = EngineHost.Time;
            // Satiety at 11 and thirst at 1, so one tick of each is seen: thirst reaches 0,
            // satiety reaches 10.
            stats.playerCurrentSatiety = 11;
            stats.playerCurrentThirst = 1;
            f.RunUntil(() => stats.playerCurrentThirst == 0, "thirst at zero", 1000);
            Assert.InRange(EngineHost.Time - spawned, 19.5f, 20.5f);   // thirstDecreaseTimer 20 s
            // Reaching zero thirst has cost 5 HP, 100 down to 95, while satiety has not ticked
            // yet.
            Assert.Equal((95, 11), (stats.playerCurrentHP, stats.playerCurrentSatiety));
            f.RunUntil(() => stats.playerCurrentSatiety == 10, "satiety down", 400);
            Assert.InRange(EngineHost.Time - spawned, 29.5f, 30.5f);   // satietyDecreaseTimer 30 s
            // Still 95 at about 30 seconds: nothing else hurt the player between the two ticks.
            Assert.Equal(95, stats.playerCurrentHP);
        }

        [Fact]
        public void Job9_PowerComesBackWithServerTimeAndThePopUpRefillsItForGold()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            // The seeded save is edited as JSON text, lowering power from 100 to 40 before the
            // game starts.
            f.server.Put("player", f.deviceId, f.server.Get("player", f.deviceId).Replace("\"playerCurrentPower\":100", "\"playerCurrentPower\":40"));
            Play.PostTimer(f, "timer/last-save", 600);   // the last save, ten minutes ago
            Game game = f.Start();
            f.RunUntilSpawned();
            PlayerStats stats = game.player.currentPlayerStats;
            f.RunUntil(() => stats.playerCurrentPower > 40, "the power regained");
            // Ten minutes is 600 / 60 = 10 steps of 5, so 40 + 50 = 90.
            Assert.Equal(90, stats.playerCurrentPower);   // 5 per 60 s of server time

            GameFixture.Click(Play.Ui(game, "AddEnergyButton").GetComponent<Button>());
            PopUpController popUp = game.ui.GetComponent<PopUpController>();
            Assert.Equal("3", popUp.coinCountText.text);   // ceil(10% of 25 gold)
            GameFixture.Click(popUp.confirmButton.GetComponent<Button>());
            // Confirming fills power to 100 and takes the 3 gold shown, 77 down to 74, then hides
            // the pop-up.
            Assert.Equal((100, 74), (stats.playerCurrentPower, stats.goldCoin));
            Assert.False(popUp.popUp.gameObject.activeSelf);
        }

        [Fact]
        public void Job10_ExperiencePastTheThresholdGainsOneLevelAndStatsStayInTheirBounds()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f);
            PlayerStatsSO so = game.assets.playerStatsSO;
            PlayerStats stats = game.player.currentPlayerStats;
            Func<int> levelEvents = Play.Counter(game.assets.levelEvent);
            so.ChangeExp(130);
            // 130 experience against a first threshold of 100 gives level 2 with 30 kept, and the
            // threshold becomes 150.
            Assert.Equal((2, 30L, 150L), (stats.playerCurrentLevel, (long)stats.playerCurrentExperience, stats.playerNextLevelExperience));
            so.ChangeExp(500);   // one level per gain, the rest kept
            // 530 experience against 150 still gives only level 3: 530 - 150 = 380 is kept, and
            // the threshold grows by half again, 150 to 225.
            Assert.Equal((3, 380L, 225L), (stats.playerCurrentLevel, (long)stats.playerCurrentExperience, stats.playerNextLevelExperience));
            // Two level-ups, two raises of the level event seen by the probe listener.
            Assert.Equal(2, levelEvents());
            so.ChangePower(-1000);
            so.ChangeSatiety(1000);
            so.TakeDamage(-1000, "");
            // Each amount is far out of range and each stat ends at a bound instead: power 100,
            // satiety 0, HP 100.
            Assert.Equal((100, 0, 100), (stats.playerCurrentPower, stats.playerCurrentSatiety, stats.playerCurrentHP));
        }

        [Fact]
        public void Job11_ArmourBlocksTheBloodAndTheNumberShowAndADebuffSlowsForItsTime()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f);
            PlayerStatsSO so = game.assets.playerStatsSO;
            so.ChangeArmor(9);   // blocks 3
            so.TakeDamage(10, "Crab");
            // 10 damage less the 3 blocked is 7, so HP goes from 100 to 93.
            Assert.Equal(93, game.player.currentPlayerStats.playerCurrentHP);
            BllodController blood = UnityEngine.Object.FindObjectOfType<BllodController>();
            Assert.True(blood.bloodDisplay.gameObject.activeSelf);
            // The blood overlay's alpha is 0.07 after these 7 points of damage.
            Assert.Equal(0.07f, blood.image.color.a, 3);
            FloatingText number = Play.Ui(game, "DamageText").GetComponentInChildren<FloatingText>();
            Assert.Equal(("7", Color.red), (number.damageText.text, number.damageText.color));
            EngineHost.RunSeconds(1.6f);
            Assert.False(blood.bloodDisplay.gameObject.activeSelf);
            // After 1.6 seconds the overlay is hidden and the floating number destroyed; == null
            // uses Unity's overload, which is true for a destroyed object.
            Assert.True(number == null);

            NavMeshAgent agent = game.player.GetComponent<NavMeshAgent>();
            Animator animator = game.player.GetComponentInChildren<Animator>();
            so.DebufPlayer(0.5f, 0.6f, 3f);
            // The first argument sets attackSpeed to 0.5, the second scales the agent's speed, 4 ×
            // 0.6 = 2.4, and the third is the debuff's length in seconds.
            Assert.Equal((2.4f, 0.5f), (agent.speed, animator.GetFloat("attackSpeed")));
            EngineHost.RunSeconds(2.9f);
            // Still slowed at 2.9 of the 3 seconds.
            Assert.Equal(2.4f, agent.speed, 3);
            EngineHost.RunSeconds(0.2f);
            // By 3.1 seconds speed is back to 4 and attackSpeed to 1.
            Assert.Equal((4f, 1f), (agent.speed, animator.GetFloat("attackSpeed")));
        }

        [Fact]
        public void Job12_DeathShowsTheKillerRebornInPlaceKeepsTheInventoryAndAtHomeEmptiesIt()
        {
            using var f = new GameFixture();
            // Spawned in the jungle: a death there keeps the inventory, while the rebirth at home
            // below empties it.
            Game game = Play.Spawn(f, Scenes.Jungle);
            game.gameManager.GetComponent<ShoppingManager>().AddReward("Wood", true, 5);
            // Five wood owned and the restorable-object panel open, to see that death hides the
            // panel and the rebirth in place keeps the wood.
            game.ui.ShowRestorableObject();
            game.assets.playerStatsSO.TakeDamage(1000, "Crab");
            Assert.True(game.ui.deathScreen.gameObject.activeSelf);
            Assert.False(game.ui.restorableObject.gameObject.activeSelf);
            Assert.Equal("Killed by: Crab!", game.ui.dieText.text);
            // One frame lets the animator enter the Death state.
            EngineHost.Frame();
            Assert.Equal("Death", game.player.GetComponentInChildren<Animator>().currentState.name);

            GameFixture.Click(Play.Ui(game, "SpawnButton").GetComponent<Button>());
            f.RunUntil(() => game.spawned && !game.player.currentPlayerStats.isDie, "the reborn in place");
            PlayerStats stats = game.player.currentPlayerStats;
            Assert.Equal(Scenes.Jungle, game.currentScene);
            Assert.Equal(game.scenes.level.rebornPoint.transform.position, game.player.transform.position);
            // The rebirth in place puts the player at the level's reborn point with HP, satiety,
            // thirst and power at 50 each.
            Assert.Equal((50, 50, 50, 50), (stats.playerCurrentHP, stats.playerCurrentSatiety, stats.playerCurrentThirst, stats.playerCurrentPower));
            Assert.Equal(5, game.player.playerInventory.inventorySlots.Where(s => s.ItemName == "Wood").Sum(s => s.CurrentCount));

            // Held in a local so its armour and children are read from this object, whatever
            // game.player refers to after the rebirth at home.
            PlayerManager dead = game.player;
            int bare = stats.playerCurrentArmor;
            dead.playerInventory.AddItemToEquipmentByID(20);   // Straw_Hat: armour 1
            game.assets.playerStatsSO.TakeDamage(1000, "Thirst");
            // The killer "Thirst" shows lowercased in the death text.
            Assert.Equal("Killed by: thirst!", game.ui.dieText.text);
            EngineHost.Frame();
            GameFixture.Click(Play.Ui(game, "RebornButton").GetComponent<Button>());
            // The hat is lost at the button's press, before the home scene loads, and its armour
            // and model are gone from the dead player.
            Assert.Equal(bare, dead.currentPlayerStats.playerCurrentArmor);   // the lost hat's armour and model go with it
            Assert.DoesNotContain(dead.GetComponentsInChildren<Transform>(), t => t.name == "Straw_Hat");
            f.RunUntil(() => game.currentScene == Scenes.Home && game.spawned, "the reborn at home");
            stats = game.player.currentPlayerStats;
            Assert.Equal(game.scenes.level.rebornPoint.transform.position, game.player.transform.position);
            Assert.Equal((50, 50, 50, 50), (stats.playerCurrentHP, stats.playerCurrentSatiety, stats.playerCurrentThirst, stats.playerCurrentPower));
            // At home every slot is empty, the wood included.
            Assert.All(game.player.playerInventory.inventorySlots, s => Assert.Equal(0, s.CurrentCount));
        }

        [Fact]
        public void Rules_AnAttackPressWhileTheStickIsPushedVerticallyStartsTheAttack()
        {
            // The stick is pushed straight up: no horizontal part, 100 pixels vertical.
            const float dx = 0, dy = 100;
            using var f = new GameFixture();
            Game game = Play.Spawn(f);
            PlayerStateController ai = game.player.GetComponent<PlayerStateController>();
            GameObject zone = Play.Ui(game, "InputZone");
            Play.Pointer(zone, ExecuteEvents.pointerDownHandler, 400, 300);
            Play.Pointer(zone, ExecuteEvents.dragHandler, 400 + dx, 300 + dy);
            Play.Pointer(Play.Ui(game, "AttackButton"), ExecuteEvents.pointerDownHandler);
            // The attack state must start within the small limit of 10 passed to RunUntil, while
            // the drag is still held.
            f.RunUntil(() => ai.currentState == game.assets.attackState, "the attack state", 10);
        }
    }
}
