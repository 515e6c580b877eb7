/*
 * True when the player is alive and the target is active and within attackCloseRange inclusive; a
 * dead player also resets the state and turns off the close attack animation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/SwitchCloseAttack")]
public class SwitchCloseAttackDecision : EnemyDecision
{
    public override bool Decide(EnemyStateController controller)
    {
        if (controller.playerStatsSO.IsPlayerDie()) {
            controller.stateEnum = StateEnum.Deffault;
            controller.animatorController.CloseAttackDisable();
            return false;
        }
        bool attack = false;
        EnemyCloseAttackAbility enemyCloseAttackAbility = controller.GetComponent<EnemyCloseAttackAbility>();
        if (enemyCloseAttackAbility != null)
        {
            // Uses <= while AttackAction strikes only below the range, so at exactly the range
            // this returns true but no blow is dealt.
            attack = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) <= enemyCloseAttackAbility.attackCloseRange;
        }
        return attack;
    }
}
