using System.Collections;
using UnityEngine;

/// <summary>
/// Spawn point of one enemy, on a parent of the enemy. When its enemy dies a fresh enemy is created
/// under this object respawnTime seconds later.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public GameObject enemyPrefab;
    public float respawnTime = 60f;

    public void HideEnemy()
    {
        StartCoroutine(Respawn());
    }

    private IEnumerator Respawn()
    {
        yield return new WaitForSeconds(respawnTime);
        Instantiate(enemyPrefab, transform.position, transform.rotation, transform);
    }
}
