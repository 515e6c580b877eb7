/*
 * Walking action for the player state machine: each time it acts, it passes the nav agent's
 * current speed to the animator controller.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggablePlayer/Actions/Walking")]
public class WalkingAction : PlayerAction
{
    public override void Act(PlayerStateController controller)
    {
        Walking(controller);
    }

    private void Walking(PlayerStateController controller)
    {
        // The magnitude is never negative and is zero while the agent stands still.
        controller.animatorController.SetSpeed(controller.navMeshAgent.velocity.magnitude);
    }
}
