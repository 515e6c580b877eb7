/*
 * Runs one frame of the player's attack: it turns the player toward the detected enemy, then
 * starts the attack animation if the player controller allows it, or else walks toward that enemy.
 * The inAttack flag set here blocks these steps on later frames.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggablePlayer/Actions/Attack")]
public class PlayerAttackAction : PlayerAction {
    public PlayerAttackAction()
    {
    }

    public override void Act(PlayerStateController controller)
    {
        Attack(controller);
    }

    void Attack(PlayerStateController controller)
    {
        controller.animatorController.SetSpeed(controller.navMeshAgent.velocity.magnitude);
        if (!controller.inAttack)
        {
            controller.currentEnemy = controller.enemyDetector.currentEnemy;
            controller.transform.LookAt(controller.enemyDetector.currentEnemy);
            // Keeps only the yaw, so looking at a higher or lower enemy does not tilt the player.
            controller.transform.rotation = Quaternion.Euler(0, controller.transform.rotation.eulerAngles.y, 0);

            if (controller.playerConroller.playerCanAttackEnemy)
            {
                controller.inAttack = true;
                // Consumes the permission, so one grant starts exactly one attack.
                controller.playerConroller.playerCanAttackEnemy = false;
                controller.animatorController.PlayerAttackEnable();
            }
            else
            {
                if (controller.enemyDetector.currentEnemy != null)
                {
                    controller.playerConroller.MoveToMovingTarget(controller.enemyDetector.currentEnemy);
                }
            }
        }
    }
}
