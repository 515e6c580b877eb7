/*
 * Healer step: the enemy stands still, facing its target on the horizontal plane, and whenever the
 * hill timer reaches hillRate it resets the timer and starts the spell animation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Hill")]
public class HillAction : EnemyAction
{

    public override void Act(EnemyStateController controller) {
        Hill(controller);
    }

    private void Hill(EnemyStateController controller) {
        Debug.DrawRay(controller.eyes.position, controller.eyes.forward.normalized * 10f, Color.magenta);
        EnemyHillAbility enemyHillAbility = controller.GetComponent<EnemyHillAbility>();
        if (enemyHillAbility != null) {
            controller.navMeshAgent.destination = controller.transform.position;
            controller.transform.LookAt(new Vector3(controller.chaseTarget.transform.position.x, controller.transform.position.y, controller.chaseTarget.transform.position.z));
            if (enemyHillAbility.CheckIfHillTimeElapsed(enemyHillAbility.hillRate)) {
                enemyHillAbility.stateHillTimeElapsed = 0.0f;
                // Only the animation starts here; the heal itself is applied by MakeHillSpell in
                // EnemyAnimationEvents.
                controller.animatorController.SpellAttackEnable();
            }
        }
    }
}
