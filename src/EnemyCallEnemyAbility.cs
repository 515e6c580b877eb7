/*
 * Lets a hit enemy alert the others around it: every matching collider within enemyCallRadius that
 * is not yet aggressive becomes aggressive and gets a larger player detection radius. The previous
 * radius is kept in tempPlayerDetectRadius, which LookDecision restores once the player is lost.
 */
using UnityEngine;

public class EnemyCallEnemyAbility : MonoBehaviour
{
    [HideInInspector]
    public float tempPlayerDetectRadius;

    [Tooltip("Enemies Mask")]
    public LayerMask mask = new LayerMask();
    public bool showDetectRangeGizmo = true;
    public bool showEnemyCallRangeGizmo = true;
    public float playerDetectRadius;
    public float enemyCallRadius;
    public bool aiAgresiv;
    public float addAgroRadius = 1f;

    private void Start()
    {
        tempPlayerDetectRadius = playerDetectRadius;
    }

    public void CallOutEnemies()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, enemyCallRadius, mask);
        if (colliders != null && colliders.Length > 0)
        {
            foreach (Collider c in colliders)
            {
                EnemyCallEnemyAbility enemyCallEnemyAbility = c.GetComponent<EnemyCallEnemyAbility>();
                if (!enemyCallEnemyAbility.aiAgresiv) { 
                    enemyCallEnemyAbility.aiAgresiv = true;
                    enemyCallEnemyAbility.tempPlayerDetectRadius = enemyCallEnemyAbility.playerDetectRadius;
                    // The new radius is the player's enemy detection radius scaled by
                    // addAgroRadius, e.g. 8 × 1.5 = 12.
                    enemyCallEnemyAbility.playerDetectRadius = c.GetComponent<EnemyStateController>().playerStatsSO.playerManager.currentPlayerStats.playerDetectEnemyRadius * addAgroRadius;
                }
            }
        }
    }
}
