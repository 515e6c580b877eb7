/*
 * Ranged attack step mirroring the melee one: within attackDistanceRange the enemy stops and faces
 * its target, and each time the reload timer passes it fires the distance attack animation and may
 * debuff the player.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/DistanceAttack")]
public class DistanceAttackAction : EnemyAction
{

    public override void Act(EnemyStateController controller) {
        Attack(controller);
    }

    private void Attack(EnemyStateController controller) {
        Debug.DrawRay(controller.eyes.position, controller.eyes.forward.normalized * 10f, Color.cyan);
        EnemyDistanceAttackAbility enemyDistanceAttackAbility = controller.GetComponent<EnemyDistanceAttackAbility>();
        // Distance is measured to the shared player position, while facing uses the chase target's
        // transform.
        if (enemyDistanceAttackAbility != null && Vector3.Distance(controller.transform.position, controller.playerPosition.value) < enemyDistanceAttackAbility.attackDistanceRange ) {
            controller.navMeshAgent.destination = controller.transform.position;
            controller.transform.LookAt(new Vector3(controller.chaseTarget.transform.position.x, controller.transform.position.y, controller.chaseTarget.transform.position.z));
            if (enemyDistanceAttackAbility.CheckIfDistanceReloadTimeElapsed(enemyDistanceAttackAbility.attackDistanceRate))
            {
                enemyDistanceAttackAbility.stateDistanceTimeElapsed = 0.0f;
                controller.animatorController.DistanceAttackEnable();
                // The debuff roll happens once per fired attack, and only on enemies carrying the
                // debuff component.
                var enemyDebufAbility = controller.GetComponent<EnemyDebufAbility>();
                if (enemyDebufAbility != null) { 
                    enemyDebufAbility.DebuffPlayer();
                }
            }
        }
    }
}
