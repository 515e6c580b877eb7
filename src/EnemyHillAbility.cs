/*
 * Area heal: HillOtherEnemies adds hillPower to every MobHealth found on mask colliders within
 * hillRange, and CheckIfHillTimeElapsed paces casts at hillRate.
 */
using UnityEngine;

public class EnemyHillAbility : MonoBehaviour
{
    public float hillRange;
    public int hillPower;
    public float hillRate;
    public ParticleSystem healParticle;

    [HideInInspector]
    public float stateHillTimeElapsed;

    [Tooltip("Enemies Mask")]
    public LayerMask mask = new LayerMask();
    public bool showHillRangeGizmo = true;

    private void Start() {
        // Sizes the heal particle shape to hillRange so the effect matches the healed area; the
        // timer starts full so the first cast is not delayed.
        var shape = healParticle.shape;
        shape.enabled = true;
        shape.radius = hillRange;
        stateHillTimeElapsed = hillRate;
    }

    public void HillOtherEnemies()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, hillRange, mask);
        if (colliders != null && colliders.Length > 0)
        {
            foreach (Collider c in colliders)
            {
                MobHealth target = c.GetComponent<MobHealth>();
                target.MobHill(hillPower);
            }
        }
    }

    public bool CheckIfHillTimeElapsed(float duration)
    {
        stateHillTimeElapsed += Time.deltaTime;
        return stateHillTimeElapsed >= duration;
    }

}
