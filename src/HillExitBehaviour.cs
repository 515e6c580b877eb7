/*
 * On leaving the animator state, returns the controller to Deffault and turns off the spell
 * animation, if a controller is found.
 */
using UnityEngine;

public class HillExitBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var enemy = animator.GetComponentInParent<EnemyStateController>();
        if (enemy != null) {
            enemy.stateEnum = StateEnum.Deffault;
            enemy.animatorController.SpellAttackDisable();
        }
    }
}
