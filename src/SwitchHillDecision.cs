/*
 * Chooses whether a healer should cast: the player must be alive and within playerDetectRadius,
 * and at least two colliders on the heal mask must lie within hillRange. A dead player resets the
 * state and stops the spell animation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/SwitchHill")]
public class SwitchHillDecision : EnemyDecision
{

    public override bool Decide(EnemyStateController controller)
    {
        if (controller.playerStatsSO.IsPlayerDie())
        {
            controller.stateEnum = StateEnum.Deffault;
            controller.animatorController.SpellAttackDisable();
            return false;
        }

        bool hill= false;
        EnemyCloseAttackAbility enemyCloseAttackAbility = controller.GetComponent<EnemyCloseAttackAbility>();
        EnemyCallEnemyAbility enemyCallEnemyAbility = controller.GetComponent<EnemyCallEnemyAbility>();
        if (enemyCloseAttackAbility != null && enemyCallEnemyAbility !=null)
        {
            hill = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) > enemyCloseAttackAbility.attackCloseRange;
            hill = Vector3.Distance(controller.transform.position, controller.playerPosition.value) < enemyCallEnemyAbility.playerDetectRadius;
        }
        if (hill) { 
            EnemyHillAbility enemyHillAbility= controller.GetComponent<EnemyHillAbility>();
            if (enemyHillAbility != null) {
                Collider[] colliders = Physics.OverlapSphere(controller.transform.position, enemyHillAbility.hillRange, enemyHillAbility.mask);
                // A single hit fails too, so one collider on the mask in range is not enough.
                if (colliders == null || colliders.Length <= 1)
                {
                    hill = false;
                }
            }
            else { 
                // Without the hill ability the enemy never casts.
                hill = false;
            }
        }
        // As with the ranged decision, while still flagged HillAbillity a failed check turns the
        // spell off yet returns true.
        if (!hill && controller.stateEnum == StateEnum.HillAbillity)
        {
            controller.animatorController.SpellAttackDisable();
            return true;
        }
        return hill;
    }
}
