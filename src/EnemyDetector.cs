using UnityEngine;

/// <summary>
/// Scans for the nearest living enemy within the player's detect radius; it becomes the attack
/// target, and the shared enemy canvas (name, health, ground ring) follows it.
/// </summary>
public class EnemyDetector : MonoBehaviour
{
    public PlayerStatsSO playerStatsSO;

    [Tooltip("Enemies Mask")]
    public LayerMask mask;

    [Range(0.01f, 1f)]
    [Tooltip("How often the enemies in range are checked")]
    public float requestFrequency = 0.25f;

    [Tooltip("Canvas shown over the current enemy; its root carries EnemyCanvasDisplayer")]
    public GameObject enemyCanvasPrefab;
    [Tooltip("Shared with every MobHealth, which draws its health on this canvas")]
    public TransformSO canvasDisplayer;

    [Tooltip("Current target")]
    public Transform currentEnemy;

    private Transform canvasTransform;
    private EnemyCanvasDisplayer canvas;
    private float delay;
    // The canvas is hidden only after it had a frame to run its Start, which builds the ring mesh.
    private int canvasFrames;
    [Tooltip("A new target wins only when closer by more than this, so close enemies do not flicker")]
    private float deltaDistance = 0.5f;

    void Start()
    {
        delay = requestFrequency;

        canvasTransform = Instantiate(enemyCanvasPrefab).transform;
        canvas = canvasTransform.GetComponent<EnemyCanvasDisplayer>();
        canvasDisplayer.transform = canvasTransform;
    }

    void Update()
    {
        canvasFrames++;

        delay -= Time.deltaTime;
        if (delay <= 0)
        {
            SetClosestTarget();
            delay = requestFrequency;
        }
        else if (currentEnemy == null)
        {
            // The target was destroyed between scans.
            SetTarget(null);
        }

        if (currentEnemy != null)
        {
            canvasTransform.position = currentEnemy.position;
            canvas.UpdateCircle();
        }
    }

    public void SetClosestTarget()
    {
        float radius = playerStatsSO.playerManager.currentPlayerStats.playerDetectEnemyRadius;
        Collider[] targets = Physics.OverlapSphere(transform.position, radius, mask);
        if (targets.Length == 0)
        {
            SetTarget(null);
            return;
        }

        // The current enemy stays the starting candidate while it is still among the hits (a dead
        // enemy leaves the Enemy layer and so the hits).
        Transform closest = targets[0].transform;
        for (int i = 0; i < targets.Length; i++)
        {
            if (currentEnemy != null && targets[i].transform == currentEnemy)
            {
                closest = currentEnemy;
                break;
            }
        }
        for (int i = 0; i < targets.Length; i++)
        {
            if (Vector3.Distance(targets[i].transform.position, transform.position) + deltaDistance < Vector3.Distance(closest.position, transform.position))
            {
                closest = targets[i].transform;
            }
        }

        SetTarget(closest);
    }

    /// <summary>
    /// Redraws the current enemy's name and health on the canvas.
    /// </summary>
    public void UpdateEnemyStats()
    {
        if (currentEnemy == null)
            return;
        currentEnemy.GetComponent<MobHealth>().DiplayStats();
    }

    private void SetTarget(Transform target)
    {
        bool changed = target != currentEnemy;
        currentEnemy = target;

        if (target == null)
        {
            if (canvasFrames > 1)
            {
                canvasTransform.gameObject.SetActive(false);
            }
            return;
        }

        if (!canvasTransform.gameObject.activeSelf)
        {
            canvasTransform.gameObject.SetActive(true);
            changed = true;
        }
        if (changed)
        {
            canvasTransform.position = target.position;
            UpdateEnemyStats();
        }
    }
}
