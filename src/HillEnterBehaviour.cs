/*
 * Animator state hook that marks the enemy's controller as HillAbillity when the animator enters
 * this state.
 */
using UnityEngine;

public class HillEnterBehaviour : StateMachineBehaviour
{
    private EnemyStateController enemyStateController;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        enemyStateController = animator.GetComponentInParent<EnemyStateController>();
        enemyStateController.stateEnum = StateEnum.HillAbillity;
    }
}
