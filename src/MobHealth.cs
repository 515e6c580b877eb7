/*
 * Tracks an enemy's hit points and handles healing, damage and death. OnEnable resets health and
 * re-fetches components. Damage clamps at zero and triggers OnDeath once. Death disables the AI,
 * hands out experience and destroys the object after timeToDestroy. Non-lethal hits also alert
 * nearby enemies through EnemyCallEnemyAbility.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class MobHealth : MonoBehaviour
{
    // Current statistics for the mob: health, etc.
    public int enemyMaximumHP = 100;
    public bool enemyDead;
    public TransformSO canvasDisplayer;
    public EnemyType enemyType;
    private int enemyCurrentHP;
    private EnemyStateController enemyStateController;
    private MobParticleController damageParticle;
    public GameObject hillParticle;
    private NavMeshAgent navMeshAgent;
    public GameObject boxInTheMob;
    public float timeToDestroy;
    private EnemyController enemyController;
    public Transform enemyIcon;


    private void OnEnable()
    {
        enemyController = GetComponentInParent<EnemyController>();
        OnReborn();
    }

    public void MobHill(int amount) {
        // Clamped to the maximum, e.g. 90 + 20 gives 110, which is stored as 100.
        enemyCurrentHP += amount;
        if (enemyCurrentHP > enemyMaximumHP)
        {
            enemyCurrentHP = enemyMaximumHP;
        }
        if (hillParticle != null) {
            hillParticle.GetComponent<TestParticlHill>().Emit();
        }
    }

    public void MobDamage(int amount)
    {
        // Example: 10 HP taking 15 falls to -5 and is stored as 0.
        enemyCurrentHP -= amount;
        if (enemyCurrentHP <= 0) { 
            enemyCurrentHP = 0;
            DiplayStats();
            // The enemyDead flag keeps repeated lethal hits from running OnDeath again.
            if (enemyCurrentHP <= 0.0f && !enemyDead) {
                OnDeath(); 
            } 
        } else {
            
            if (damageParticle != null) {
                damageParticle.EmitParticles(); 
            }

            // Only surviving hits call out other enemies.
            EnemyCallEnemyAbility enemyCallEnemyAbility = GetComponent<EnemyCallEnemyAbility>();
            if (enemyCallEnemyAbility != null) { 
                enemyCallEnemyAbility.CallOutEnemies(); 
            }
            DiplayStats();
        }
    }

    // Reset the enemys stats so it can be reused
    void OnReborn()
    {
        enemyCurrentHP = enemyMaximumHP;
        enemyDead = false;
        damageParticle = GetComponent<MobParticleController>();
        enemyStateController = GetComponent<EnemyStateController>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        // A reused body returns to the Enemy layer that OnDeath moves it away from.
        gameObject.layer = LayerMask.NameToLayer("Enemy");
    }

    // Mob dies
    void OnDeath()
    {
        enemyDead = true;
        enemyStateController.animatorController.EnemyDieEnable();
        enemyStateController.playerStatsSO.ChangeExp(enemyStateController.giveExpirience);
        // Moving to Default takes the body out of layer masks that select only the Enemy layer, so
        // heals, speed pulses and call-outs using such a mask no longer find it.
        gameObject.layer = LayerMask.NameToLayer("Default");
        if (enemyIcon != null) { 
            enemyIcon.gameObject.SetActive(false);
        }
        StartCoroutine(DestroyEnemyBody());
    }

    private IEnumerator DestroyEnemyBody()
    {
        // Stopping the controller and agent first keeps the corpse from acting during the wait.
        enemyStateController.enabled = false;
        navMeshAgent.enabled = false;
        if (enemyController != null) {
            enemyController.HideEnemy();
        }
        if (boxInTheMob != null)
        {
            boxInTheMob.transform.position = transform.position;
            boxInTheMob.SetActive(true);
        }
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(gameObject);
    }

    public void DiplayStats() {
        // Skips the update while the shared TransformSO holds no transform.
        if (canvasDisplayer.transform != null) {
            canvasDisplayer.transform.GetComponent<EnemyCanvasDisplayer>().UpdateValues(enemyType.ToString(), enemyCurrentHP, enemyMaximumHP);
        }
    }


}
