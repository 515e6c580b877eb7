/*
 * When the animator enters a close-attack state, this rolls a new random factor on the owning
 * enemy and marks its state as CloseAttack.
 */
using UnityEngine;

public class CloseAttackEnterBehaviour : StateMachineBehaviour
{
    EnemyStateController enemyStateController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        enemyStateController = animator.GetComponentInParent<EnemyStateController>();
        enemyStateController.animatorController.GetRandom();
        enemyStateController.stateEnum = StateEnum.CloseAttack;
    }
}
