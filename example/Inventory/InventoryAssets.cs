namespace Example
{
    /// <summary>
    /// The inventory area's assets: the collect button's press and the player's collect state
    /// (PLAN.md section 6), joined to the player area's walking state: a press leads from walking
    /// into collecting, the end of the collect back to walking.
    /// </summary>
    public partial class Assets
    {
        public BoolSO collectButtonPressed;
        public PlayerCollectDecision collectDecision;
        public PlayerCollectAction collectAction;
        public PlayerState collectState;

        partial void CreateInventoryAssets()
        {
            collectButtonPressed = New<BoolSO>("CollectPressed");
            collectDecision = New<PlayerCollectDecision>("CollectDecision");
            collectAction = New<PlayerCollectAction>("Collect");
            collectState = New<PlayerState>("CollectState");
            collectState.actions = new PlayerAction[] { collectAction };
            collectState.transitions = new[] { Transition(collectDecision, playerRemainState, walkingState) };
            var walking = new System.Collections.Generic.List<PlayerTransition>(walkingState.transitions);
            walking.Add(Transition(collectDecision, collectState, playerRemainState));
            walkingState.transitions = walking.ToArray();
        }
    }
}
