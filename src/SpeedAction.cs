/*
 * Aura step: each call advances the speed timer and, when it reaches increaseSpeedTime, boosts
 * nearby aggressive enemies and restarts the timer.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/IncreaseSpeed")]
public class SpeedAction : EnemyAction
{
    public override void Act(EnemyStateController controller)
    {
        IncreaseSpeed(controller);
    }

    private void IncreaseSpeed(EnemyStateController controller)
    {
        Debug.DrawRay(controller.eyes.position, controller.eyes.forward.normalized * 10f, Color.black);
        EnemySpeedIncreaseAbility enemySpeedIncreaseAbility = controller.GetComponent<EnemySpeedIncreaseAbility>();
        if(enemySpeedIncreaseAbility!=null) { 
            if (enemySpeedIncreaseAbility.CheckIfSpeedTimeElapsed(enemySpeedIncreaseAbility.increaseSpeedTime)) {
                enemySpeedIncreaseAbility.AddSpeedOtherEnemies();
                // Resetting after the boost makes the next pulse wait a full increaseSpeedTime.
                enemySpeedIncreaseAbility.stateSpeedTimeElapsed = 0.0f;
            }
        }
    }
}
