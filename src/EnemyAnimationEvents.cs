/*
 * Public hooks that turn attack and spell moments into effects: damaging the player, healing
 * nearby enemies and playing sounds. Start caches the enemy's components from this object or its
 * parents, so these methods rely on it having run first. Both damage methods apply the ability's
 * power, report the mob type, tell the inventory about the hit and raise the enemyAttack event.
 * The attack actions only switch animations on; the damage and healing are applied here.
 */
using UnityEngine;

public class EnemyAnimationEvents : MonoBehaviour
{
    private EnemyStateController enemyStateController;
    private EnemyCloseAttackAbility enemyCloseAttackAbility;
    private EnemyDistanceAttackAbility enemyDistanceAttackAbility;
    private EnemyHillAbility enemyHillAbility;
    private EnemySoundManager enemySoundManager;
    private GameEvent enemyAttack;
    private MobHealth mobHealth;

    // Start is called before the first frame update
    void Start()
    {
        enemyStateController = GetComponentInParent<EnemyStateController>();
        enemyCloseAttackAbility = GetComponentInParent<EnemyCloseAttackAbility>();
        enemyDistanceAttackAbility = GetComponentInParent<EnemyDistanceAttackAbility>();
        enemyHillAbility = GetComponentInParent<EnemyHillAbility>();
        enemySoundManager = GetComponentInParent<EnemySoundManager>();
        mobHealth = GetComponentInParent<MobHealth>();
        // The event is taken from the controller rather than set on this component.
        enemyAttack = enemyStateController.enemyAttack;
    }

    public void MakeCloseDamageToPlayer()
    {
        enemyStateController.playerStatsSO.TakeDamage(enemyCloseAttackAbility.attackClosePower, mobHealth.enemyType.ToString(),false);
        enemyStateController.playerStatsSO.playerManager.playerInventory.OnTakeDamage();
        enemySoundManager.CloseAttackSound();
        enemyAttack.Raise(); 
    }

    public void MakeDistanceDamageToPlayer() {
        enemyStateController.playerStatsSO.TakeDamage(enemyDistanceAttackAbility.attackDistancePower, mobHealth.enemyType.ToString(), false);
        enemyStateController.playerStatsSO.playerManager.playerInventory.OnTakeDamage();
        enemySoundManager.DistanceAttackSound();
        enemyAttack.Raise();
    }

    public void MakeHillSpell() {
        enemyHillAbility.HillOtherEnemies();
        // After healing, the EnemyDetector on the player's manager object is asked to update its
        // enemy stats.
        enemyStateController.playerStatsSO.playerManager.GetComponent<EnemyDetector>().UpdateEnemyStats();
        enemySoundManager.SpellAttackSound();
    }

    public void PlaySoundMoving() {
        enemySoundManager.Runnig();
    }

    public void PrepareBow() {
        enemySoundManager.PrepareBow();
    }

    public void EnemyDie() {
        enemySoundManager.Death();
    }

}
