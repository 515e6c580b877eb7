/*
 * On entering the death state, this rolls a new random factor through the owning enemy's animation
 * controller.
 */
using UnityEngine;

public class DeathBehaviour : StateMachineBehaviour
{
    EnemyStateController enemyStateController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        enemyStateController = animator.GetComponentInParent<EnemyStateController>();
        enemyStateController.animatorController.GetRandom();
    }
}
