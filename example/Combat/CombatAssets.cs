/*
 * Creates the enemies' shared AI building blocks and assembles, on demand, a state graph for each
 * enemy kind out of them. CreateCombatAssets makes one asset per action, decision and animator
 * behaviour. StatesOf then builds EnemyState assets that point at those shared pieces, so the hook
 * must have run first or the actions would be null. Graphs are cached per kind and patrol flag, so
 * all prefabs of one combination share one set of states. Attack and heal states are added only
 * for kinds whose matching power is above zero.
 */
using System.Collections.Generic;

namespace Example
{
    /// <summary>The states of one enemy kind (analysis/combat.md 6.1); `start` is Patrol, or Idle for enemies without waypoints.</summary>
    public class EnemyStates
    {
        /// <summary>
        /// Fields for abilities that the kind lacks stay null; StatesOf fills closeAttack,
        /// distanceAttack and hill only when the matching power is above zero.
        /// </summary>
        public EnemyState start, chase, closeAttack, distanceAttack, hill;
    }

    /// <summary>
    /// The enemies' pluggable-AI assets (PLAN.md section 6): one shared asset per action, decision and
    /// StateMachineBehaviour, and the states of each enemy kind (their transitions differ by ability).
    /// </summary>
    public partial class Assets
    {
        public EnemyState enemyRemainState;
        public PatrolAction patrolAction;
        public ChaseAction chaseAction;
        public AttackAction closeAttackAction;
        public DistanceAttackAction distanceAttackAction;
        public HillAction hillAction;
        public SpeedAction speedAction;
        public LookDecision lookDecision;
        public SwitchCloseAttackDecision switchCloseAttack;
        public SwitchAttackDecision switchAttack;
        public SwitchDistanceAttackDecision switchDistanceAttack;
        public SwitchHillDecision switchHill;
        public CloseAttackEnterBehaviour closeAttackEnter;
        public CloseAttackExitBehaviour closeAttackExit;
        public DistanceAttackEnterBehaviour distanceAttackEnter;
        public DistanceAttackExitBehaviour distanceAttackExit;
        public HillEnterBehaviour hillEnter;
        public HillExitBehaviour hillExit;
        public DeathBehaviour deathBehaviour;
        /// <summary>
        /// EnemyKind shows no Equals override, so keys match kinds by instance. The static kinds
        /// find their cached graph, while a separate EnemyKind with equal values would get a new
        /// one.
        /// </summary>
        private readonly Dictionary<(EnemyKind, bool), EnemyStates> enemyStates = new Dictionary<(EnemyKind, bool), EnemyStates>();

        partial void CreateCombatAssets()
        {
            // Given no actions or transitions here. Transitions only name it as a target, and the
            // prefabs hand this same asset to EnemyStateController as remainState.
            enemyRemainState = New<EnemyState>("RemainInState");
            patrolAction = New<PatrolAction>("Patrol");
            chaseAction = New<ChaseAction>("Chase");
            closeAttackAction = New<AttackAction>("CloseAttack");
            distanceAttackAction = New<DistanceAttackAction>("DistanceAttack");
            hillAction = New<HillAction>("Hill");
            speedAction = New<SpeedAction>("IncreaseSpeed");
            lookDecision = New<LookDecision>("Look");
            switchCloseAttack = New<SwitchCloseAttackDecision>("SwitchCloseAttack");
            switchAttack = New<SwitchAttackDecision>("SwitchAttack");
            switchDistanceAttack = New<SwitchDistanceAttackDecision>("SwitchDistanceAttack");
            switchHill = New<SwitchHillDecision>("SwitchHill");
            closeAttackEnter = New<CloseAttackEnterBehaviour>("CloseAttackEnter");
            closeAttackExit = New<CloseAttackExitBehaviour>("CloseAttackExit");
            distanceAttackEnter = New<DistanceAttackEnterBehaviour>("DistanceAttackEnter");
            distanceAttackExit = New<DistanceAttackExitBehaviour>("DistanceAttackExit");
            hillEnter = New<HillEnterBehaviour>("HillEnter");
            hillExit = New<HillExitBehaviour>("HillExit");
            deathBehaviour = New<DeathBehaviour>("Death");
        }

        /// <summary>
        /// The state assets of a kind: Patrol (or Idle) → Chase while the player is seen → the kind's
        /// attack or heal state in range; each returns to Chase, and Chase to Patrol (Idle) when the
        /// player is lost or dead. Buffers pulse their SpeedAction while chasing and fighting.
        /// </summary>
        public EnemyStates StatesOf(EnemyKind kind, bool patrols)
        {
            if (enemyStates.TryGetValue((kind, patrols), out EnemyStates s)) return s;
            // Names keep the two cached graphs apart. A patrolling crab gives CrabPatrol and
            // CrabChase; a guard crab gives CrabGuardIdle and CrabGuardChase.
            string n = kind.type + (patrols ? "" : "Guard");
            EnemyState State(string name) => New<EnemyState>(n + name);
            s = new EnemyStates { start = State(patrols ? "Patrol" : "Idle"), chase = State("Chase") };
            // A guard's Idle gets an empty action array, not null.
            s.start.actions = patrols ? new EnemyAction[] { patrolAction } : new EnemyAction[0];
            s.start.transitions = new[] { T(lookDecision, s.chase, enemyRemainState) };

            var chaseActions = new List<EnemyAction> { chaseAction };
            if (kind.buffer) chaseActions.Add(speedAction);
            s.chase.actions = chaseActions.ToArray();
            // Look is always the chase state's first transition: true keeps chasing, and false
            // goes back to the start state. Attack and heal transitions are appended after it in
            // the order close, distance, heal.
            var chase = new List<EnemyTransition> { T(lookDecision, enemyRemainState, s.start) };
            if (kind.closePower > 0)
            {
                s.closeAttack = State("CloseAttack");
                s.closeAttack.actions = kind.buffer ? new EnemyAction[] { closeAttackAction, speedAction } : new EnemyAction[] { closeAttackAction };
                // Melee is left for Chase in two ways: when switchAttack is true, or when
                // switchCloseAttack is false.
                s.closeAttack.transitions = new[] { T(switchAttack, s.chase, enemyRemainState), T(switchCloseAttack, enemyRemainState, s.chase) };
                chase.Add(T(switchCloseAttack, s.closeAttack, enemyRemainState));
            }
            if (kind.distancePower > 0)
            {
                s.distanceAttack = State("DistanceAttack");
                s.distanceAttack.actions = new EnemyAction[] { distanceAttackAction };
                s.distanceAttack.transitions = new[] { T(switchDistanceAttack, enemyRemainState, s.chase) };
                chase.Add(T(switchDistanceAttack, s.distanceAttack, enemyRemainState));
            }
            if (kind.hillPower > 0)
            {
                s.hill = State("Hill");
                s.hill.actions = new EnemyAction[] { hillAction };
                s.hill.transitions = new[] { T(switchHill, enemyRemainState, s.chase) };
                chase.Add(T(switchHill, s.hill, enemyRemainState));
            }
            // For SavageShaman (closePower 4, distancePower 0, hillPower 15), chase ends with
            // three transitions: look, close attack and heal.
            s.chase.transitions = chase.ToArray();
            // Stores the graph under its key and returns it in one expression; later calls with
            // the same kind and flag get these same assets.
            return enemyStates[(kind, patrols)] = s;
        }

        /// <summary>
        /// Packs a decision with the state for its true outcome and the state for its false
        /// outcome.
        /// </summary>
        private static EnemyTransition T(EnemyDecision decision, EnemyState trueState, EnemyState falseState)
            => new EnemyTransition { decision = decision, trueState = trueState, falseState = falseState };
    }
}
