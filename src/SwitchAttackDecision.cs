/*
 * True when the target is active and farther than attackCloseRange, the complement of
 * SwitchCloseAttackDecision: with a range of 2, a distance of exactly 2 counts as close, so this
 * returns false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/SwitchAttack")]
public class SwitchAttackDecision : EnemyDecision
{
    public override bool Decide(EnemyStateController controller) {
        bool attack = false;
        EnemyCloseAttackAbility enemyCloseAttackAbility = controller.GetComponent<EnemyCloseAttackAbility>();
        if (enemyCloseAttackAbility != null) { 
            attack = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) > enemyCloseAttackAbility.attackCloseRange;
        }
        return attack;
    }
}
