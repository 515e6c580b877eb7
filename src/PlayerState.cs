using UnityEngine;

/// <summary>
/// One state of the player: its actions run every tick, then every transition is checked in
/// order (decisions may have side effects, so none is skipped).
/// </summary>
[CreateAssetMenu(menuName = "PluggablePlayer/State")]
public class PlayerState : ScriptableObject
{
    public PlayerAction[] actions = new PlayerAction[0];
    public PlayerTransition[] transitions = new PlayerTransition[0];

    public void UpdateState(PlayerStateController controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    private void DoActions(PlayerStateController controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }

    /// <summary>
    /// The last transition that names a state other than remainState wins.
    /// </summary>
    private void CheckTransitions(PlayerStateController controller)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            bool decisionSucceeded = transitions[i].decision.Decide(controller);
            controller.TransitionToState(decisionSucceeded ? transitions[i].trueState : transitions[i].falseState);
        }
    }
}
