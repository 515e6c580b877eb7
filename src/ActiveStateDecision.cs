using UnityEngine;


[CreateAssetMenu(menuName = "PluggableAI/Decisions/ActiveState")]
public class ActiveStateDecision : EnemyDecision
{
    /// <summary>
    /// True only when all of these hold:
    /// </summary>
    public override bool Decide(EnemyStateController controller)
    {
        bool targetVisible = false;
        EnemyCallEnemyAbility aBility = controller.GetComponent<EnemyCallEnemyAbility>();

        if (controller.playerStatsSO.IsPlayerDie()==false && aBility != null)
        {
            targetVisible = controller.chaseTarget.gameObject.activeSelf && Vector3.Distance(controller.transform.position, controller.playerPosition.value) < aBility.playerDetectRadius;
        }

        return targetVisible;
    }
}
