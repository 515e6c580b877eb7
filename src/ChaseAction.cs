/*
 * Each call points the nav agent at the chase target's current position and resumes movement, so
 * the enemy follows a moving target.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Chase")]
public class ChaseAction : EnemyAction
{
    
    public override void Act(EnemyStateController controller) {
        Chase(controller);
    }

    private void Chase(EnemyStateController controller) {
        controller.navMeshAgent.destination = controller.chaseTarget.position;
        controller.navMeshAgent.isStopped = false;
    }
}
