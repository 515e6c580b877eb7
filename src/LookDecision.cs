/*
 * Detection check: it returns true while the player is alive and within playerDetectRadius, which
 * also sets the chase target to the player, marks the enemy aggressive and plays the detect sound.
 * Otherwise it clears aggression and restores the saved radius, turns off both attack animations
 * and sets the state to Deffault.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Look")]
public class LookDecision : EnemyDecision
{
    public override bool Decide(EnemyStateController controller) {
        return Look(controller);
    }

    private bool Look(EnemyStateController controller) {
        Debug.DrawRay(controller.transform.position, controller.transform.forward.normalized * 10f, Color.green);

        EnemyCallEnemyAbility enemyCallEnemyAbility = controller.GetComponent<EnemyCallEnemyAbility>();
        if (enemyCallEnemyAbility != null) { 
            if (!controller.playerStatsSO.IsPlayerDie() && Vector3.Distance(controller.transform.position, controller.playerPosition.value) < enemyCallEnemyAbility.playerDetectRadius)
            {
                controller.chaseTarget = controller.playerStatsSO.playerManager.gameObject.transform;
                enemyCallEnemyAbility.aiAgresiv = true;
                Debug.Log("IN LOC");
                controller.DetectSound();
                return true;
            }
            else if(enemyCallEnemyAbility.aiAgresiv) { 
                // Restores the radius saved before CallOutEnemies enlarged it.
                enemyCallEnemyAbility.playerDetectRadius = enemyCallEnemyAbility.tempPlayerDetectRadius;
                enemyCallEnemyAbility.aiAgresiv = false;
            }
            controller.animatorController.CloseAttackDisable();
            controller.animatorController.DistanceAttackDisable();
            controller.stateEnum = StateEnum.Deffault;
            return false;
        }

        // Enemies without the call ability never detect the player.
        return false;
    }
}
