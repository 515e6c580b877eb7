using System;
using UnityEngine;

/// <summary>
/// Receives the attack clip's animation events on the player's model and turns them into the hit:
/// DealDamage at the hit frame, EndAttack at the end of the clip.
/// </summary>
public class PlayerAnimationsEvents : MonoBehaviour
{
    /// <summary>
    /// Raised on every hit; the sender is the enemy's Transform and the args a TextEmitEventArgs
    /// with the damage.
    /// </summary>
    public event EventHandler onDealDamage;
    /// <summary>
    /// Raised once, on the hit that kills an enemy, with KillQuestEventArgs.
    /// </summary>
    public event EventHandler OnEnemyDeadEvent;

    private PlayerStateController controller;

    /// <summary>
    /// Deals the player's current attack power to the enemy targeted when the swing started and
    /// wears the weapon. Nothing happens when that enemy is gone or already dead.
    /// </summary>
    public void DealDamage()
    {
        Transform enemy = controller.currentEnemy;
        if (enemy == null)
            return;

        MobHealth mobHealth = enemy.GetComponent<MobHealth>();
        if (mobHealth.enemyDead)
            return;

        int damage = controller.playerManager.currentPlayerStats.playerCurrentAttackPower;
        mobHealth.MobDamage(damage);
        controller.playerInventory.OnAttack();

        if (onDealDamage != null)
        {
            onDealDamage(enemy, new TextEmitEventArgs(damage.ToString()));
        }
        if (mobHealth.enemyDead && OnEnemyDeadEvent != null)
        {
            OnEnemyDeadEvent(this, new KillQuestEventArgs(1, QuestType.Kill, mobHealth.enemyType));
        }
    }

    /// <summary>
    /// The swing is over, so the attack action may pick a target and swing again.
    /// </summary>
    public void EndAttack()
    {
        controller.inAttack = false;
    }

    private void Awake()
    {
        controller = GetComponentInParent<PlayerStateController>();
    }
}
