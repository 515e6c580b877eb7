/*
 * Moves the player on the NavMesh. Each frame it reads two input axes, copies the position into
 * the shared playerPosition asset, and has MoveCharacter turn the input into a short agent
 * destination. Manual input cancels any resource approach or chase and clears the collect and
 * attack flags. MoveToTarget starts an approach that MoveCharacter ends with
 * playerCanCollectResource once in collect range. MoveToMovingTarget runs a chase coroutine that
 * sets playerCanAttackEnemy when it ends. A PlayerManager on the same object supplies speed and
 * distance stats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(NavMeshAgent))]
public class PlayerConroller : MonoBehaviour
{
    #region Variables

    [SerializeField] private Vector3SO playerPosition;

    private const string horizontalString = "HorizontalAxis";
    private const string vertivalString = "VerticalAxis";

    public float horizontalValue;
    public float verticalValue;

    private Vector3 movementVector = new Vector3();

    private NavMeshAgent navMeshAgent;

    public bool playerHasDestinationToResource;

    private Vector3 zeroVector3 = new Vector3(0, 0, 0);

    private Coroutine continuesMovement;

    private const float deltaCollect = 0.1f;

    private float vectorScaler = 0.1f;

    private PlayerManager playerManager;

    [HideInInspector] public bool playerCanCollectResource;
    [HideInInspector] public bool playerCanAttackEnemy;
    #endregion

    #region UnityMethods

    private void OnEnable()
    {
        playerPosition.value = transform.position;
        navMeshAgent = GetComponent<NavMeshAgent>();
        playerManager = GetComponent<PlayerManager>();

        // Agent speed is the stat speed times the multiplier, for example 1 * 4 = 4. PlayerManager
        // also writes this value when move speed changes and during a debuff.
        navMeshAgent.speed = playerManager.currentPlayerStats.playerCurrentMovementSpeed * playerManager.movementMultiplier;
    }

    // Use this for initialization
    private void Start()
    {
        playerPosition.value = transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        horizontalValue = CrossPlatformInputManager.GetAxis(horizontalString);
        verticalValue = CrossPlatformInputManager.GetAxis(vertivalString);
        playerPosition.value = transform.position;

        MoveCharacter();
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// Main method. Can divede to 2 method in SRP princip
    /// </summary>
    public void MoveCharacter()
    {
        // Example: full right input (1, 0), speed 1 and multiplier 4 give (4, 0, 0). Scaled by
        // 0.1, that places the destination 0.4 units ahead. It is recomputed every frame, so the
        // agent keeps walking while input is held.
        movementVector = new Vector3(horizontalValue, 0, verticalValue) * playerManager.currentPlayerStats.playerCurrentMovementSpeed * playerManager.movementMultiplier;
        if (movementVector != zeroVector3 && navMeshAgent.isOnNavMesh)
        {
            // Any manual input overrides automatic behaviour. It drops a pending resource approach
            // and both action flags, and ends the chase coroutine.
            playerHasDestinationToResource = false;
            playerCanCollectResource = false;
            playerCanAttackEnemy = false;

            if (continuesMovement != null)
            {
                StopCoroutine(continuesMovement);
            }
            continuesMovement = null;
            navMeshAgent.destination = transform.position + movementVector * vectorScaler;
        }
        else
        {
            // With no input, the agent is pinned to where it stands, so it halts as soon as input
            // stops. This is skipped while it heads to a resource or a chase handle is held.
            if (!playerHasDestinationToResource && continuesMovement == null &&
                navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.destination = transform.position;
            }
            // Because this runs on every idle call, the collect flag stays true only from the
            // arrival check below until the next call.
            playerCanCollectResource = false;
        }
        // Arrival check: with a collect distance of 0.55, a destination 0.5 away ends the approach
        // and raises the collect flag once.
        if (Vector3.Distance(navMeshAgent.destination, transform.position) <=
            playerManager.currentPlayerStats.playerCollectDistance &&
            playerHasDestinationToResource)
        {
            playerHasDestinationToResource = false;
            playerCanCollectResource = true;
        }
    }

    public void MoveToTarget(Vector3 target)
    {
        navMeshAgent.destination = target;
        // This flag keeps MoveCharacter's idle branch from overwriting the destination until
        // arrival or manual input.
        playerHasDestinationToResource = true;
    }

    public void MoveToMovingTarget(Transform target)
    {
        // Only one chase runs at a time, so a new target replaces the old one.
        if (continuesMovement != null)
        {
            StopCoroutine(continuesMovement);
            continuesMovement = null;
        }
        continuesMovement = StartCoroutine(CountinuesMovingToTarget(target));
    }


    /// <summary>
    /// Re-aims at the moving target every 0.2 seconds until inside attack distance or until the
    /// target is destroyed, then flags attack and stops.
    /// </summary>
    private IEnumerator CountinuesMovingToTarget(Transform target)
    {
        // A target that is null on entry does nothing and sets no flag.
        if (target != null)
        {
            while (target != null && Vector3.Distance(transform.position, target.position) >= playerManager.currentPlayerStats.playerCurrentAttackDistance)
            {
                navMeshAgent.destination = target.position;
                
                yield return new WaitForSeconds(0.2f);
            }
            playerCanAttackEnemy = true;
            // The routine stops the agent itself. The handle stays set after it finishes, so
            // MoveCharacter's idle branch does not pin the agent while that is so.
            navMeshAgent.destination = transform.position;
        }
    }

    public void PlayerStop()
    {
        // isStopped is set only while on a NavMesh, but PlayerReleased clears it without that
        // check.
        if (navMeshAgent.isOnNavMesh) navMeshAgent.isStopped = true;
    }

    public void PlayerReleased()
    {
        navMeshAgent.isStopped = false;
    }
    #endregion
}
