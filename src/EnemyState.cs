using UnityEngine;

/// <summary>
/// One state of the enemy AI: its actions run every tick, then every transition is checked in
/// order (decisions may have side effects, so none is skipped).
/// </summary>
[CreateAssetMenu(menuName = "PluggableAI/State")]
public class EnemyState : ScriptableObject
{
    public EnemyAction[] actions = new EnemyAction[0];
    public EnemyTransition[] transitions = new EnemyTransition[0];

    public void UpdateState(EnemyStateController controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    private void DoActions(EnemyStateController controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }

    /// <summary>
    /// The last transition that names a state other than remainState wins.
    /// </summary>
    private void CheckTransitions(EnemyStateController controller)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            bool decisionSucceeded = transitions[i].decision.Decide(controller);
            controller.TransitionToState(decisionSucceeded ? transitions[i].trueState : transitions[i].falseState);
        }
    }
}
