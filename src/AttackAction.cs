/*
 * Melee attack step: when the player is inside the close range, the enemy halts, turns toward its
 * chase target and, once the reload timer allows, triggers the close attack animation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Attack")]
public class AttackAction : EnemyAction
{

    public override void Act(EnemyStateController controller) {
        Attack(controller);
    }

    private void Attack(EnemyStateController controller) {
        Debug.DrawRay(controller.eyes.position, controller.eyes.forward.normalized * 10f, Color.blue);
        EnemyCloseAttackAbility enemyCloseAttackAbility = controller.GetComponent<EnemyCloseAttackAbility>();
        // Enemies lacking the close attack component do nothing here.
        if (enemyCloseAttackAbility !=null && Vector3.Distance(controller.transform.position, controller.playerPosition.value) < enemyCloseAttackAbility.attackCloseRange ) {
            controller.navMeshAgent.destination = controller.transform.position;
            // Keeps its own height so the turn happens only around the vertical axis.
            controller.transform.LookAt(new Vector3(controller.chaseTarget.transform.position.x, controller.transform.position.y, controller.chaseTarget.transform.position.z));
            if(enemyCloseAttackAbility.CheckIfCloseReloadTimeElapsed(enemyCloseAttackAbility.attackCloseRate)) {
                enemyCloseAttackAbility.stateCloseTimeElapsed = 0.0f;
                controller.animatorController.CloseAttackEneble();
             }
        }
    }
}
