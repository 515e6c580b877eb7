/*
 * Decides whether an enemy goes active. It returns true only while the player is alive, the enemy
 * has an EnemyCallEnemyAbility, its chase target is active, and playerPosition lies strictly
 * inside that ability's detect radius.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "PluggableAI/Decisions/ActiveState")]
public class ActiveStateDecision : EnemyDecision
{
    public override bool Decide(EnemyStateController controller)
    {
        bool targetVisible = false;
        EnemyCallEnemyAbility enemyCallEnemyAbility = controller.GetComponent<EnemyCallEnemyAbility>();

        if (controller.playerStatsSO.IsPlayerDie()==false && enemyCallEnemyAbility != null)
        {
            targetVisible = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) < enemyCallEnemyAbility.playerDetectRadius;
        }

        return targetVisible;
    }
}
