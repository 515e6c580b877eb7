/*
 * Checks whether the ranged attack should run: a dead player resets the state and stops the
 * animation; otherwise the target must be active and within attackDistanceRange.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/SwitchDistanceAttack")]
public class SwitchDistanceAttackDecision : EnemyDecision
{
    public override bool Decide(EnemyStateController controller)
    {
        if (controller.playerStatsSO.IsPlayerDie()) {
            controller.stateEnum = StateEnum.Deffault;
            controller.animatorController.DistanceAttackDisable();
            return false;
        }
       
        bool attack = false;
        EnemyDistanceAttackAbility enemyDistanceAttackAbility= controller.GetComponent<EnemyDistanceAttackAbility>();
        if (enemyDistanceAttackAbility != null) { 
            attack = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) <= enemyDistanceAttackAbility.attackDistanceRange;
        }
        // Leaving range while still flagged DistanceAttack stops the animation but still returns
        // true, and keeps doing so until stateEnum changes elsewhere.
        if(!attack && controller.stateEnum == StateEnum.DistanceAttack) { 
            controller.animatorController.DistanceAttackDisable();
            return true;
        }
        return attack;
    }
}
