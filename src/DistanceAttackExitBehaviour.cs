/*
 * On leaving a distance-attack state, this sets the owning enemy's state back to Deffault and
 * clears its distanceAttack bool. Without an EnemyStateController above the animator, it does
 * nothing.
 */
using UnityEngine;

public class DistanceAttackExitBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        EnemyStateController enemyStateController = animator.GetComponentInParent<EnemyStateController>();

        if (enemyStateController != null)
        {
            enemyStateController.stateEnum = StateEnum.Deffault;
            enemyStateController.animatorController.DistanceAttackDisable();
        }
    }
}
