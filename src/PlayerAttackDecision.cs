/*
 * Decides each tick whether the player should be in the attack state. The checks run in order.
 * Pressing attack without ammo shows a message and returns false. Movement input cancels an
 * ongoing attack. A fully stopped agent with a target keeps the attack. A pressed button enters
 * the attack and ends collecting.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggablePlayer/Decisions/Attack")]
public class PlayerAttackDecision : PlayerDecision
{

    public PlayerAttackDecision()
    {
    }

    public override bool Decide(PlayerStateController controller)
    {
        return Attack(controller);
    }

    private bool Attack(PlayerStateController controller)
    {
        Debug.DrawRay(controller.transform.position, controller.transform.forward.normalized * 10f, Color.red);
        if (controller.attackButtonPressed.value && !controller.playerInventory.CanAttack()) {
            controller.MessageNoAmmo();
            return false;
        }
        if (controller.stateEnum == PlayerStateEnum.Attack && 
            (controller.playerConroller.horizontalValue != 0 || controller.playerConroller.verticalValue != 0))
        {
            controller.stateEnum = PlayerStateEnum.Deffault;
            return false;
        }

        if (controller.stateEnum == PlayerStateEnum.Attack)
        {
            // Exact zero velocity is required, so an agent that is still slowing down falls
            // through to the button check.
            if(controller.navMeshAgent.velocity.magnitude == 0 && controller.currentEnemy != null)
            {
                 return true;
            }
        }

        if (controller.attackButtonPressed.value)
        {
            controller.stateEnum = PlayerStateEnum.Attack;
            controller.playerManager.playerInventory.OnEndCollect();
            return true;
        }
        // Reached when nothing chose attack, so any leftover permission is revoked.
        controller.playerConroller.playerCanAttackEnemy = false;
        return false;
    }
}
