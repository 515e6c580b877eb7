/*
 * Speed aura: on each pulse, every enemy on mask colliders within increaseSpeedRange that is
 * currently aggressive gets its speed raised by increaseSpeedValue for increaseSpeedTime.
 * SpeedAction paces pulses with the same increaseSpeedTime, so a new pulse is allowed once the
 * previous boost length has passed.
 */
using UnityEngine;

public class EnemySpeedIncreaseAbility : MonoBehaviour
{
    [Tooltip("Enemies Mask")]
    public LayerMask mask = new LayerMask();
    public bool showEnemyIncreaseRangeGizmo;
    public float increaseSpeedRange;
    public ParticleSystem speedUpParticle;
    public float increaseSpeedValue = 1f;
    public float increaseSpeedTime = 3f;

    private Coroutine speedCoroutine;

    [HideInInspector]
    public float stateSpeedTimeElapsed;



    private void Awake()
    {
        // Matches the particle radius to the aura range and starts the timer full so the first
        // pulse is immediate.
        var shape = speedUpParticle.shape;
        shape.enabled = true;
        shape.radius = increaseSpeedRange;
        stateSpeedTimeElapsed = increaseSpeedTime;
    }
    public void AddSpeedOtherEnemies()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, increaseSpeedRange, mask);
        if (colliders != null && colliders.Length > 0)
        {
            foreach (Collider c in colliders)
            {
                EnemyStateController target = c.GetComponent<EnemyStateController>();
                EnemyCallEnemyAbility enemyCallEnemyAbility = c.GetComponent<EnemyCallEnemyAbility>();
                // Colliders without the call ability, or whose enemy is not aggressive, are
                // skipped.
                if (enemyCallEnemyAbility!=null  &&enemyCallEnemyAbility.aiAgresiv)
                {
                    target.IncreaseSpeed(increaseSpeedValue, increaseSpeedTime);
                }
            }
        }
    }

    public bool CheckIfSpeedTimeElapsed(float duration)
    {
        stateSpeedTimeElapsed += Time.deltaTime;
        return stateSpeedTimeElapsed >= duration;
    }
}
