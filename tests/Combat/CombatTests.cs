/*
 * Plays the jungle's fights from start to end. Each fact spawns a player there with Play.Spawn,
 * then moves it with Play.Warp or presses the on-screen attack button through pointer events.
 * GameFixture.RunUntil then runs frames until an enemy's AI state, the target canvas or the
 * player's stats reach the expected values. Enemy behaviour is read from the name of the
 * EnemyStateController's current state, and the target's health from the EnemyCanvasDisplayer
 * texts. The asserts therefore follow what the AI and the screen show. Each fact builds its own
 * GameFixture and world and disposes the fixture when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Tests.Boot;
using Tests.Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Combat
{
    /// <summary>Jobs 27 (attack) and 28 (enemies) of JOBS.md, in the jungle the example builds, and the enemy rules of issue 10.</summary>
    public class CombatTests
    {
        /// <summary>
        /// Gives the name of the state asset the enemy's AI is in, such as "BoarPatrol" or
        /// "CrabGuardIdle"; the facts compare these names to follow the AI.
        /// </summary>
        private static string State(MobHealth enemy) => enemy.GetComponent<EnemyStateController>().currentState.name;

        /// <summary>
        /// The panel showing the current target's name, health text, bar and circle; it is looked
        /// up again on every call, so a check always reads the live component.
        /// </summary>
        private static EnemyCanvasDisplayer Canvas(Game game) => game.assets.canvasDisplayer.transform.GetComponent<EnemyCanvasDisplayer>();

        [Fact]
        public void Job27_TheAttackButtonTargetsTheNearestEnemyClosesInHitsAndKillsIt()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f, Scenes.Jungle);
            PlayerManager player = game.player;
            player.playerInventory.AddItemToEquipmentByID(17);   // Wooden_Sword: attack 7 + 6
            InventorySlot sword = player.playerInventory.EquipmentSlots.First(s => s.ItemName == "Wooden_Sword");
            QuestController crabQuest = player.GetComponent<PlayerQuestsController>().quests[0];   // the daily slot given the crab hunt
            crabQuest.quest = game.assets.dailyQuestsStorge.quests.First(q => q is KillQuest k && k.enemy == EnemyType.Crab);
            crabQuest.progress = 0;
            var kills = new List<KillQuestEventArgs>();
            player.GetComponentInChildren<PlayerAnimationsEvents>().OnEnemyDeadEvent += (_, e) => kills.Add((KillQuestEventArgs)e);
            CombatScene c = game.scenes.combat;
            MobHealth[] crabs = { c.crabA, c.crabB };
            // Six units short of crab A on z, so the detector picks it first and the attack has to
            // close in before the first hit.
            Play.Warp(player, c.crabA.transform.position + new Vector3(0, 0, -6));
            EnemyDetector detector = player.GetComponent<EnemyDetector>();
            f.RunUntil(() => detector.currentEnemy == c.crabA.transform, "crab A targeted");
            // Crab A is shown at full health: 25 of 25, so the bar is at 1.
            Assert.Equal(("Crab", "25", 1f), (Canvas(game).mobNameText.text, Canvas(game).mobCurrentHPText.text, Canvas(game).hpBar.fillAmount));

            GameObject attack = Play.Ui(game, "AttackButton");
            Play.Pointer(attack, ExecuteEvents.pointerDownHandler);
            // 25 health minus the sword's 7 + 6 = 13 damage leaves 12, which is the first hit this
            // wait looks for.
            f.RunUntil(() => Canvas(game).mobCurrentHPText.text == "12", "the first hit");
            Assert.True(Vector3.Distance(player.transform.position, c.crabA.transform.position) < 1.8f);
            // The health circle is drawn as the fraction of 360 degrees: 360 × 12 / 25 = 172.8.
            Assert.Equal(360f * 12 / 25, Canvas(game).circleMesh.angleToGen, 3);
            Assert.Contains(Play.Ui(game, "DamageText").GetComponentsInChildren<FloatingText>(), t => t.damageText.text == "13");
            // The sword loses one durability per hit: 79 after the first, 78 after the killing
            // blow.
            Assert.Equal(79f, sword.currentDurability);
            f.RunUntil(() => kills.Count == 1, "the kill");
            MobHealth dead = crabs.Single(m => m.enemyDead), other = crabs.Single(m => !m.enemyDead);
            // Each crab kill is reported with its enemy type and gives 20 experience.
            Assert.Equal((EnemyType.Crab, 20L, 78f), (kills[0].enemyType, player.currentPlayerStats.playerCurrentExperience, sword.currentDurability));

            // Still held, the button swings on: the other crab, called by the first one's hit, is next.
            f.RunUntil(() => kills.Count == 2, "the second kill");
            // The button is released only after both kills, so both crabs are fought from one
            // press.
            Play.Pointer(attack, ExecuteEvents.pointerUpHandler);
            Assert.True(other.enemyDead);
            Assert.Equal((40, 2), (player.currentPlayerStats.playerCurrentExperience, crabQuest.progress));
            Vector3[] bodies = { dead.transform.position, other.transform.position };
            // Just over three seconds after the kills, both bodies are destroyed, and Unity's
            // overloaded == then reports them as null.
            EngineHost.RunSeconds(3.1f);
            Assert.True(dead == null && other == null);
            // OrderBy on "is the second body's spot" puts that drop last, because false sorts
            // before true. The drops then line up with the bodies array whatever order
            // FindObjectsOfType returns.
            Assert.Equal(bodies, Object.FindObjectsOfType<DropContainer>().Where(d => d.gameObject.activeSelf).Select(d => d.transform.position).OrderBy(p => p == bodies[1]));
            Assert.Equal(2, kills.Count);
        }

        [Fact]
        public void Job28_AnEnemyPatrolsChasesStrikesAndGoesBackWhenThePlayerLeavesOrDies()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f, Scenes.Jungle);
            PlayerManager player = game.player;
            player.playerInventory.AddItemToEquipmentByID(21);   // Leather_Shirt: armour 3 blocks 1
            InventorySlot shirt = player.playerInventory.EquipmentSlots.First(s => s.ItemName == "Leather_Shirt");
            MobHealth boar = game.scenes.combat.boar;
            EnemyStateController ai = boar.GetComponent<EnemyStateController>();
            // Waiting for the next waypoint to be 2 means the boar has just turned at waypoint 1;
            // the range check below pins that turn to about one unit short of it.
            f.RunUntil(() => ai.nextWayPoint == 2, "the boar's patrol");
            Assert.Equal("BoarPatrol", State(boar));
            Assert.InRange(Vector3.Distance(game.scenes.combat.boarTrail.wayPointList[1].position, boar.transform.position), 0.9f, 1.01f);

            Play.Warp(player, boar.transform.position + new Vector3(4, 0, 0));
            f.RunUntil(() => State(boar) == "BoarChase", "the chase");
            f.RunUntil(() => player.currentPlayerStats.playerCurrentHP < 100, "the boar's blow");
            // With the shirt on, the blow costs 5 health (100 to 95) and one point of the shirt's
            // durability.
            Assert.Equal(("BoarCloseAttack", 95, 79f), (State(boar), player.currentPlayerStats.playerCurrentHP, shirt.currentDurability));
            Assert.True(Object.FindObjectOfType<BllodController>().bloodDisplay.gameObject.activeSelf);

            // Fifteen units off is beyond the boar's chase range, so it drops the chase and goes
            // back to its patrol.
            Play.Warp(player, boar.transform.position + new Vector3(15, 0, 0));
            f.RunUntil(() => State(boar) == "BoarPatrol", "the patrol after the player left");
            Play.Warp(player, boar.transform.position + new Vector3(3, 0, 0));
            f.RunUntil(() => State(boar) != "BoarPatrol", "the chase again");
            // 1000 damage is far more than the 100 health, so the player dies and the boar has no
            // one left to chase.
            game.assets.playerStatsSO.TakeDamage(1000, "Crab");
            f.RunUntil(() => State(boar) == "BoarPatrol", "the patrol after the player died");

            // The spawner's crabs: fresh, at full health, on the Enemy layer, guarding where they stand.
            MobHealth[] spawned = Object.FindObjectsOfType<MobHealth>().Where(m => m.name == "Crab(Clone)").ToArray();
            Assert.Equal(2, spawned.Length);
            Assert.All(spawned, m => Assert.Equal(("CrabGuardIdle", "Enemy"), (State(m), LayerMask.LayerToName(m.gameObject.layer))));

            // They live and go with the spawner's scene: after a second jungle load, two again, in the jungle alone.
            game.gameManager.LoadingScene(Scenes.Jungle);
            // Waiting first for spawned to go false makes sure the second wait sees the new spawn
            // and not the one from before the load.
            f.RunUntil(() => !game.spawned, "the loading");
            f.RunUntil(() => game.spawned, "the second spawn in the jungle");
            Assert.Equal(new[] { Scenes.Jungle, Scenes.Jungle }, Object.FindObjectsOfType<MobHealth>().Where(m => m.name == "Crab(Clone)").Select(m => m.gameObject.scene.name));
        }

        [Fact]
        public void Rules_TheArcherShootsFromAfarAndItsSlowWearsOffAfterItsTime()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f, Scenes.Jungle);
            PlayerManager player = game.player;
            NavMeshAgent agent = player.GetComponent<NavMeshAgent>();
            Animator animator = player.GetComponentInChildren<Animator>();
            MobHealth archer = game.scenes.combat.archer;
            // 7.5 units away, the archer shoots rather than closing in, as the next two asserts
            // check.
            Play.Warp(player, archer.transform.position + new Vector3(0, 0, -7.5f));
            f.RunUntil(() => player.currentPlayerStats.playerCurrentHP < 100, "the first arrow");
            Assert.Equal("SavageArcherGuardDistanceAttack", State(archer));
            Assert.True(Vector3.Distance(player.transform.position, archer.transform.position) > 6);
            f.RunUntil(() => agent.speed < 4, "the slow");
            // The arrow's slow scales the speed from 4 to 2.4 and halves the attack animation's
            // speed; rounding to three places absorbs float error in the product.
            Assert.Equal((2.4f, 0.5f), (MathF.Round(agent.speed, 3), animator.GetFloat("attackSpeed")));
            EngineHost.RunSeconds(3.05f);
            Assert.Equal((4f, 1f), (agent.speed, animator.GetFloat("attackSpeed")));
            // Every arrow costs 5 health, so the loss stays a multiple of 5 however many arrows
            // landed before the slow wore off.
            Assert.Equal(0, (100 - player.currentPlayerStats.playerCurrentHP) % 5);
        }

        [Fact]
        public void Rules_AHitEnemyCallsItsNeighboursAndTheSavageSpeedsThemUp()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f, Scenes.Jungle);
            CombatScene c = game.scenes.combat;
            // Reads each enemy's calling ability, whose flags and radius show whether it has been
            // called.
            EnemyCallEnemyAbility Call(MobHealth m) => m.GetComponent<EnemyCallEnemyAbility>();
            Play.Warp(game.player, c.savageA.transform.position + new Vector3(0, 0, -6));
            Play.Pointer(Play.Ui(game, "AttackButton"), ExecuteEvents.pointerDownHandler);
            f.RunUntil(() => Canvas(game).mobCurrentHPText.text == "43", "the first hit on savage A");
            // One hit on savage A makes both of its neighbours aggressive and widens savage B's
            // detect radius to 15.
            Assert.True(Call(c.savageB).aiAgresiv && Call(c.shaman).aiAgresiv);
            Assert.Equal(15f, Call(c.savageB).playerDetectRadius);
            f.RunUntil(() => State(c.savageB) == "SavageGuardChase", "savage B chasing");
            // B's agent goes up to 4.5 once the savage's speed-up reaches it, some frames after
            // the chase begins.
            f.RunUntil(() => c.savageB.GetComponent<NavMeshAgent>().speed == 4.5f, "savage B sped up");
        }

        [Fact]
        public void Rules_TheShamanHealsAHurtAlly()
        {
            using var f = new GameFixture();
            Game game = Play.Spawn(f, Scenes.Jungle);
            CombatScene c = game.scenes.combat;
            Play.Warp(game.player, c.savageA.transform.position + new Vector3(0, 0, -6));
            Play.Pointer(Play.Ui(game, "AttackButton"), ExecuteEvents.pointerDownHandler);
            f.RunUntil(() => Canvas(game).mobCurrentHPText.text == "43", "the first hit on savage A");
            Play.Pointer(Play.Ui(game, "AttackButton"), ExecuteEvents.pointerUpHandler);
            // A touch of the stick ends the attack; savage A stays the target shown.
            GameObject zone = Play.Ui(game, "InputZone");
            // A press, a 10-pixel drag and a release on the input zone act as one short use of the
            // stick.
            Play.Pointer(zone, ExecuteEvents.pointerDownHandler, 200, 200);
            Play.Pointer(zone, ExecuteEvents.dragHandler, 200, 190);
            // This frame lets the drag be handled before the pointer is released.
            EngineHost.Frame();
            Play.Pointer(zone, ExecuteEvents.pointerUpHandler, 200, 190);
            EnemyDetector detector = game.player.GetComponent<EnemyDetector>();
            // The target stays savage A, and its health goes back up from 43 to 50 through the
            // shaman's heal.
            f.RunUntil(() => detector.currentEnemy == c.savageA.transform && Canvas(game).mobCurrentHPText.text == "50", "savage A healed");
            Assert.Equal("SavageShamanGuardHill", State(c.shaman));
        }
    }
}
