using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The enemies of the jungle as last built: each one's MobHealth.</summary>
    public class CombatScene
    {
        public EnemyManager crabBeach, boarTrail;
        public MobHealth crabA, crabB, boar, savageA, savageB, shaman, archer;
        public BotSpawner spawner;
    }

    /// <summary>
    /// The enemies of the jungle island (analysis/combat.md 6.3): crabs and a boar patrolling the
    /// waypoints of their EnemyManager, a camp of savages with their shaman, an archer, and a
    /// BotSpawner. Each placed enemy stands under its spawn point (EnemyController) and drops its
    /// loot box when killed. All lie far from the scene's spawn points.
    /// </summary>
    public partial class Scenes
    {
        public CombatScene combat;

        partial void AddCombatContent(LevelScene level)
        {
            if (level.name != Jungle) return;
            var c = new CombatScene();
            c.crabBeach = Waypoints("CrabBeach", new Vector3(-30, 0, 30), 3);
            c.crabA = Place(EnemyKind.Crab, c.crabBeach, -33, 0, 27, 8, 2);
            c.crabB = Place(EnemyKind.Crab, c.crabBeach, -27, 0, 33, 8, 2);
            c.boarTrail = Waypoints("BoarTrail", new Vector3(-35, 0, -35), 4);
            c.boar = Place(EnemyKind.Boar, c.boarTrail, -39, 0, -39, 7, 2);
            c.savageA = Place(EnemyKind.Savage, null, 30, 0, 35, 4, 2);
            c.savageB = Place(EnemyKind.Savage, null, 36, 0, 38, 5, 1);
            c.shaman = Place(EnemyKind.SavageShaman, null, 30, 0, 40.5f, 31, 1);
            c.archer = Place(EnemyKind.SavageArcher, null, 0, 0, 45, 5, 10);

            GameObject spawner = Make.At(new GameObject("CrabSpawner", typeof(BotSpawner)), 40, 0, -40);
            c.spawner = spawner.GetComponent<BotSpawner>();
            c.spawner.PrefabGameObject = prefabs.enemies[(EnemyType.Crab, false)];
            c.spawner.count = 2;
            combat = c;
        }

        /// <summary>An EnemyManager whose children are the corners of a square around the centre.</summary>
        private static EnemyManager Waypoints(string name, Vector3 centre, float half)
        {
            GameObject manager = Make.At(new GameObject(name, typeof(EnemyManager)), centre.x, centre.y, centre.z);
            float[,] corners = { { -1, -1 }, { -1, 1 }, { 1, 1 }, { 1, -1 } };
            for (int i = 0; i < 4; i++)
                Make.At(Make.Child(manager, "WayPoint" + i), centre.x + corners[i, 0] * half, centre.y, centre.z + corners[i, 1] * half);
            return manager.GetComponent<EnemyManager>();
        }

        /// <summary>
        /// A spawn point holding an enemy of the kind (a patrolling one when waypoints are given); a
        /// guard of the kind comes back two minutes after it dies. Its loot box waits hidden beside it.
        /// </summary>
        private MobHealth Place(EnemyKind kind, EnemyManager waypoints, float x, float y, float z, int lootID, int lootCount)
        {
            GameObject point = Make.At(new GameObject(kind.type + "Spawn", typeof(EnemyController)), x, y, z);
            EnemyController spawn = point.GetComponent<EnemyController>();
            spawn.enemyPrefab = prefabs.enemies[(kind.type, false)];
            spawn.respawnTime = 120f;
            GameObject enemy = Object.Instantiate(prefabs.enemies[(kind.type, waypoints != null)], point.transform.position, Quaternion.identity, point.transform);
            enemy.name = kind.type.ToString();
            enemy.GetComponent<EnemyStateController>().enemyManager = waypoints;

            GameObject box = Make.At(new GameObject(kind.type + "Loot", typeof(BoxCollider), typeof(CollectableGameObject), typeof(DropContainer)), x, y, z);
            box.layer = LayerMask.NameToLayer("Resource");
            CollectableGameObject collectable = box.GetComponent<CollectableGameObject>();
            collectable.requireInstrumentType = InstrumentType.Hand;
            collectable.canvasScaler = 1;
            collectable.notificationEvent = assets.notificationEvent;
            DropContainer drop = box.GetComponent<DropContainer>();
            drop.itemsStorage = assets.itemsStorage;
            drop.lootItems = new List<LootItem> { new LootItem { itemID = lootID, count = lootCount } };
            drop.slotsCount = 4;
            drop.isVisible = true;
            box.SetActive(false);
            MobHealth health = enemy.GetComponent<MobHealth>();
            health.boxInTheMob = box;
            return health;
        }
    }
}
