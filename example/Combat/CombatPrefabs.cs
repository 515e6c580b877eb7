/*
 * Describes the five enemy kinds by their stats and turns each one into enemy prefabs; it also
 * adds the player-side combat pieces. AddCombatParts puts an EnemyDetector on the player and
 * creates the enemy canvas and the shared sound clips. It then builds a patrolling and a guard
 * prefab for every kind; the clips must exist first because Enemy reads them by index. Enemy adds
 * an ability component only when the kind has the matching power or flag, and later configures
 * only the abilities it finds. AddCombatPanels ties the attack button to the shared
 * attackButtonPressed asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>An enemy kind of the content (EnemyType) and the Inspector values of its prefab.</summary>
    public class EnemyKind
    {
        public EnemyType type;
        public int hp, exp;
        public float speed, detect, call;
        public int closePower, distancePower, hillPower;
        /// <summary>
        /// Every kind carries closeRange 1.5 and closeRate 2 unless it overrides them. A kind with
        /// closePower 0 still holds these values but gets no close ability to use them.
        /// </summary>
        public float closeRange = 1.5f, closeRate = 2f, distanceRange, distanceRate, debuffChance, hillRange, hillRate;
        public bool buffer;

        /// <summary>
        /// Crab sets only closePower among the powers, so its graph has start, chase and close
        /// attack, and its prefab gets only the close ability.
        /// </summary>
        public static readonly EnemyKind Crab = new EnemyKind { type = EnemyType.Crab, hp = 25, exp = 20, speed = 2.5f, detect = 5, call = 8, closePower = 3 };
        public static readonly EnemyKind Boar = new EnemyKind { type = EnemyType.Boar, hp = 40, exp = 30, speed = 3.5f, detect = 6, call = 8, closePower = 6, closeRange = 1.6f };
        /// <summary>A melee fighter that speeds up its aggressive allies.</summary>
        public static readonly EnemyKind Savage = new EnemyKind { type = EnemyType.Savage, hp = 50, exp = 40, speed = 3, detect = 5, call = 10, closePower = 8, closeRate = 2.5f, buffer = true };
        /// <summary>Shoots from afar and may slow the player.</summary>
        public static readonly EnemyKind SavageArcher = new EnemyKind { type = EnemyType.SavageArcher, hp = 35, exp = 40, speed = 3, detect = 10, call = 8, distancePower = 5, distanceRange = 8, distanceRate = 2.5f, debuffChance = 0.5f };
        /// <summary>A healer: heal spells for the allies around it, a weak blow in melee range.</summary>
        public static readonly EnemyKind SavageShaman = new EnemyKind { type = EnemyType.SavageShaman, hp = 40, exp = 50, speed = 2.5f, detect = 6, call = 10, closePower = 4, closeRate = 3, hillPower = 15, hillRange = 6, hillRate = 4 };
        /// <summary>
        /// AddCombatParts builds prefabs only for the kinds listed here. A lookup in the prefab
        /// dictionary for a kind left out throws KeyNotFoundException.
        /// </summary>
        public static readonly EnemyKind[] All = { Crab, Boar, Savage, SavageArcher, SavageShaman };
    }

    /// <summary>
    /// Combat parts of the prefabs (analysis/combat.md 6.3): the EnemyDetector on the player with the
    /// enemy canvas it places, the attack button, and the enemy prefabs of each kind.
    /// </summary>
    public partial class Prefabs
    {
        public GameObject enemyCanvas;
        /// <summary>The enemy prefab of each kind: patrolling (waypoints from an EnemyManager) or a guard (Idle; spawned ones have no waypoints).</summary>
        public readonly Dictionary<(EnemyType, bool patrols), GameObject> enemies = new Dictionary<(EnemyType, bool), GameObject>();
        /// <summary>
        /// Filled in AddCombatParts before any prefab is built. Enemy reads it by position, so the
        /// order of names there decides which clip goes to which field.
        /// </summary>
        private AudioClip[] enemySounds;

        partial void AddCombatParts(GameObject player)
        {
            // The canvas prefab is made first because the detector is given it. The detector's
            // mask selects the Enemy layer, which Enemy sets on every enemy root.
            enemyCanvas = EnemyCanvas();
            EnemyDetector detector = player.AddComponent<EnemyDetector>();
            detector.playerStatsSO = assets.playerStatsSO;
            detector.mask = LayerMask.GetMask("Enemy");
            detector.requestFrequency = 0.25f;
            detector.enemyCanvasPrefab = enemyCanvas;
            detector.canvasDisplayer = assets.canvasDisplayer;

            // Seven clips named enemy_ plus each entry, e.g. enemy_close_attack. Indices 0 to 5 go
            // to the sound manager, and 6 (detect) goes to the state controller.
            enemySounds = Array.ConvertAll(new[] { "close_attack", "distance_attack", "spell", "running", "prepare_bow", "death", "detect" },
                n => EngineHost.CreateAudioClip("enemy_" + n, 0.5f));
            // Two prefabs per kind, ten for the five kinds in All, keyed by type and patrol flag.
            foreach (EnemyKind kind in EnemyKind.All)
                foreach (bool patrols in new[] { true, false })
                    enemies[(kind.type, patrols)] = Enemy(kind, patrols);
        }

        /// <summary>The attack button: pressed and held it sets the shared BoolSO the player's attack decision reads.</summary>
        partial void AddCombatPanels(InterfaceController ui)
        {
            GameObject button = Make.Child(ui.mainGameInterface.gameObject, "AttackButton", typeof(RectTransform), typeof(Image), typeof(EventTrigger));
            BoolSO pressed = assets.attackButtonPressed;
            EventTrigger trigger = button.GetComponent<EventTrigger>();
            // PointerDown sets the shared value true and PointerUp sets it false, so it stays true
            // only while the button is held. The lambdas capture the local, which refers to the
            // same asset.
            trigger.triggers.Add(Entry(EventTriggerType.PointerDown, _ => pressed.SetValue(true)));
            trigger.triggers.Add(Entry(EventTriggerType.PointerUp, _ => pressed.SetValue(false)));
        }

        private static EventTrigger.Entry Entry(EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(call);
            return entry;
        }

        /// <summary>The canvas EnemyDetector moves onto its target: name, HP bar and text, and the ground ring.</summary>
        private GameObject EnemyCanvas()
        {
            GameObject root = EngineHost.CreatePrefab("EnemyCanvas", typeof(RectTransform), typeof(Canvas), typeof(EnemyCanvasDisplayer));
            EnemyCanvasDisplayer displayer = root.GetComponent<EnemyCanvasDisplayer>();
            displayer.localizationDictionary = assets.localizationDictionary;
            displayer.hpBar = Make.Image(root, "HPBar");
            // Filled image type, so that the displayer can show a partial bar through fillAmount.
            displayer.hpBar.type = Image.Type.Filled;
            displayer.mobNameText = Make.Text(root, "Name");
            displayer.mobCurrentHPText = Make.Text(Make.Child(root, "HPRow", typeof(RectTransform)), "HP");
            GameObject ring = Make.Child(root, "Ring", typeof(MeshFilter), typeof(MeshRenderer), typeof(CircleMessGenerator));
            // The displayer keeps the ring's generator, which is wired to the ring's own mesh
            // components.
            CircleMessGenerator circle = displayer.circleMesh = ring.GetComponent<CircleMessGenerator>();
            circle.meshFilter = ring.GetComponent<MeshFilter>();
            circle.meshRenderer = ring.GetComponent<MeshRenderer>();
            circle.stepDegrees = 7;
            circle.upOffset = 0.05f;
            circle.mask = LayerMask.GetMask("Ground");
            return root;
        }

        private GameObject Enemy(EnemyKind k, bool patrols)
        {
            Assets a = assets;
            // Every enemy gets these nine components. Abilities are added below according to the
            // kind's stats: SavageArcher gets distance attack and debuff, and Savage gets close
            // attack and speed increase.
            var types = new List<Type> { typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(AudioSource), typeof(MobHealth),
                typeof(MobParticleController), typeof(EnemyAnimationController), typeof(EnemySoundManager), typeof(EnemyStateController),
                typeof(EnemyCallEnemyAbility) };
            if (k.closePower > 0) types.Add(typeof(EnemyCloseAttackAbility));
            // The debuff ability comes only with the distance attack, so the distance block below
            // reads it without a null check.
            if (k.distancePower > 0) types.AddRange(new[] { typeof(EnemyDistanceAttackAbility), typeof(EnemyDebufAbility) });
            if (k.hillPower > 0) types.Add(typeof(EnemyHillAbility));
            if (k.buffer) types.Add(typeof(EnemySpeedIncreaseAbility));
            GameObject root = EngineHost.CreatePrefab(k.type.ToString(), types.ToArray());
            // Puts the enemy on the Enemy layer, which the detector, call, heal and speed masks
            // all search.
            root.layer = LayerMask.NameToLayer("Enemy");
            int enemyMask = LayerMask.GetMask("Enemy");

            GameObject model = Make.Child(root, "Model", typeof(Animator), typeof(EnemyAnimationEvents));
            EnemyAnimator(model.GetComponent<Animator>());
            // The eyes sit 1.2 up and 0.3 along z from the root and are handed to the state
            // controller.
            Transform eyes = Make.At(Make.Child(root, "Eyes"), 0, 1.2f, 0.3f).transform;

            NavMeshAgent agent = root.GetComponent<NavMeshAgent>();
            agent.speed = k.speed;
            agent.stoppingDistance = 1f;

            MobHealth health = root.GetComponent<MobHealth>();
            health.enemyMaximumHP = k.hp;
            health.enemyType = k.type;
            health.canvasDisplayer = a.canvasDisplayer;
            health.timeToDestroy = 3f;
            GameObject healEffect = Make.Child(root, "HealEffect", typeof(ParticleSystem), typeof(TestParticlHill));
            healEffect.GetComponent<TestParticlHill>().hillParticle = healEffect.GetComponent<ParticleSystem>();
            health.hillParticle = healEffect;
            root.GetComponent<MobParticleController>().hitParticle = Make.Child<ParticleSystem>(root, "HitEffect");

            EnemySoundManager sound = root.GetComponent<EnemySoundManager>();
            sound.closeAttackClip = enemySounds[0];
            sound.distanceAttackClip = enemySounds[1];
            sound.spellAttackClip = enemySounds[2];
            sound.runningClip = enemySounds[3];
            sound.prepareBowClip = enemySounds[4];
            sound.deathClip = enemySounds[5];

            EnemyStateController ai = root.GetComponent<EnemyStateController>();
            // Starts the controller in the graph's start state for this kind and patrol flag. That
            // graph is shared with every other prefab of the same pair.
            ai.currentState = a.StatesOf(k, patrols).start;
            ai.remainState = a.enemyRemainState;
            ai.playerStatsSO = a.playerStatsSO;
            ai.playerPosition = a.playerPosition;
            ai.enemyAttack = a.enemyAttack;
            ai.giveExpirience = k.exp;
            ai.eyes = eyes;
            ai.timeToStay = 1f;
            ai.detectClip = enemySounds[6];

            EnemyCallEnemyAbility call = root.GetComponent<EnemyCallEnemyAbility>();
            call.mask = enemyMask;
            call.playerDetectRadius = k.detect;
            call.enemyCallRadius = k.call;
            call.addAgroRadius = 1.5f;
            // Each ability is configured only if it was added above, so these checks mirror the
            // conditions there.
            if (root.GetComponent<EnemyCloseAttackAbility>() is EnemyCloseAttackAbility close)
            {
                close.attackCloseRange = k.closeRange;
                close.attackClosePower = k.closePower;
                close.attackCloseRate = k.closeRate;
            }
            if (root.GetComponent<EnemyDistanceAttackAbility>() is EnemyDistanceAttackAbility distance)
            {
                distance.attackDistanceRange = k.distanceRange;
                distance.attackDistancePower = k.distancePower;
                distance.attackDistanceRate = k.distanceRate;
                EnemyDebufAbility debuff = root.GetComponent<EnemyDebufAbility>();
                debuff.playerStatsSO = a.playerStatsSO;
                debuff.chance = k.debuffChance;
                debuff.attackSpeedDecrease = 0.5f;
                debuff.movementSpeedDecrease = 0.6f;
                debuff.timeDebuff = 3f;
            }
            if (root.GetComponent<EnemyHillAbility>() is EnemyHillAbility hill)
            {
                hill.hillRange = k.hillRange;
                hill.hillPower = k.hillPower;
                hill.hillRate = k.hillRate;
                hill.mask = enemyMask;
                hill.healParticle = Make.Child<ParticleSystem>(root, "HealRing");
            }
            if (root.GetComponent<EnemySpeedIncreaseAbility>() is EnemySpeedIncreaseAbility speed)
            {
                speed.mask = enemyMask;
                // The speed-up radius, boost and duration are the same for every buffer kind and
                // are not taken from EnemyKind.
                speed.increaseSpeedRange = 8f;
                speed.increaseSpeedValue = 1.5f;
                speed.increaseSpeedTime = 3f;
                speed.speedUpParticle = Make.Child<ParticleSystem>(root, "SpeedRing");
            }
            return root;
        }

        /// <summary>
        /// The enemy's animator controller (analysis/combat.md 6.2): locomotion with footsteps, the attack
        /// and spell states with their behaviours and hit events, and death from any state.
        /// </summary>
        private void EnemyAnimator(Animator animator)
        {
            Assets a = assets;
            // The same behaviour assets from Assets are attached to every enemy's animator, so all
            // enemies share them rather than each prefab having its own.
            animator.AddState("Locomotion", null, 1f, true).AddEvent(0.5f, "PlaySoundMoving");
            animator.AddState("CloseAttack", "closeAttack", 1f, false).AddEvent(0.5f, "MakeCloseDamageToPlayer")
                .AddBehaviour(a.closeAttackEnter).AddBehaviour(a.closeAttackExit);
            animator.AddState("DistanceAttack", "distanceAttack", 1.2f, false).AddEvent(0.3f, "PrepareBow").AddEvent(0.8f, "MakeDistanceDamageToPlayer")
                .AddBehaviour(a.distanceAttackEnter).AddBehaviour(a.distanceAttackExit);
            animator.AddState("Spell", "spellAttack", 1f, false).AddEvent(0.6f, "MakeHillSpell")
                .AddBehaviour(a.hillEnter).AddBehaviour(a.hillExit);
            animator.AddState("Death", "enemyDie", 1f, false).AddEvent(0.1f, "EnemyDie").AddBehaviour(a.deathBehaviour).hold = true;
        }
    }
}
