namespace Example
{
    /// <summary>
    /// The player's pluggable states (PlayerStateController, PLAN.md section 6) as assets:
    /// Walking (initial) and Attack, with one shared action or decision asset each, and the
    /// "remain" sentinel. Other areas join their own states to these from their Create*Assets hook
    /// (it runs after this one), in the same pattern: the gathering driver of issue 7 appends a
    /// PlayerTransition (its decision, its state, falseState = playerRemainState) to
    /// walkingState.transitions, and its state returns to walkingState.
    /// </summary>
    public partial class Assets
    {
        public PlayerState walkingState, attackState, playerRemainState;
        public WalkingAction walkingAction;
        public PlayerAttackAction playerAttackAction;
        public PlayerAttackDecision playerAttackDecision;

        partial void CreatePlayerAssets()
        {
            walkingAction = New<WalkingAction>("Walking");
            playerAttackAction = New<PlayerAttackAction>("Attack");
            playerAttackDecision = New<PlayerAttackDecision>("AttackDecision");
            playerRemainState = New<PlayerState>("RemainInState");
            walkingState = New<PlayerState>("WalkingState");
            attackState = New<PlayerState>("AttackState");

            walkingState.actions = new PlayerAction[] { walkingAction };
            walkingState.transitions = new[] { Transition(playerAttackDecision, attackState, playerRemainState) };
            attackState.actions = new PlayerAction[] { playerAttackAction };
            attackState.transitions = new[] { Transition(playerAttackDecision, playerRemainState, walkingState) };
        }

        public static PlayerTransition Transition(PlayerDecision decision, PlayerState trueState, PlayerState falseState)
            => new PlayerTransition { decision = decision, trueState = trueState, falseState = falseState };
    }
}
