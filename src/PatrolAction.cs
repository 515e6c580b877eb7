/*
 * Walks wayPointList in a loop: after arriving at the current point and waiting timeToStay, it
 * advances the index. Requires a non-empty list.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Patrol")]
public class PatrolAction : EnemyAction
{
    
    public override void Act(EnemyStateController controller) {
        Patrol(controller);
    }

    private void Patrol(EnemyStateController controller) {
        controller.navMeshAgent.destination = controller.wayPointList[controller.nextWayPoint].position;
        controller.navMeshAgent.isStopped = false;
        // Arrival counts only once the path is computed, because remainingDistance is not
        // meaningful while pathPending is true.
        if (controller.navMeshAgent.remainingDistance <= controller.navMeshAgent.stoppingDistance && !controller.navMeshAgent.pathPending) {
            if (controller.currentStayTimer >= controller.timeToStay) { 
                // Wraps around, e.g. with 3 points, index 2 goes to 0.
                controller.nextWayPoint = (controller.nextWayPoint + 1) % controller.wayPointList.Count;
                controller.currentStayTimer = 0f;
            } else {
                controller.currentStayTimer += Time.deltaTime;
            }   
        }
    }
}
