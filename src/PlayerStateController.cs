using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs the player's pluggable states (walking, attack): every Update the current state's actions,
/// then its transitions; a transition to anything but remainState (or null) switches the state.
/// The other player components sit on the same object.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class PlayerStateController : MonoBehaviour
{
    public PlayerState currentState;
    public PlayerState remainState;

    public BoolSO attackButtonPressed;
    public BoolSO collectButtonPressed;

    [HideInInspector] public PlayerAnimationController animatorController;
    [HideInInspector] public NavMeshAgent navMeshAgent;
    [HideInInspector] public PlayerConroller playerConroller;
    [HideInInspector] public PlayerManager playerManager;
    [HideInInspector] public Inventory playerInventory;
    [HideInInspector] public EnemyDetector enemyDetector;

    /// <summary>
    /// The enemy taken as target when the current swing started; the swing's hit lands on it.
    /// </summary>
    [HideInInspector] public Transform currentEnemy;
    /// <summary>
    /// True from the start of a swing until the attack animation reports its end.
    /// </summary>
    [HideInInspector] public bool inAttack;
    /// <summary>
    /// The resource worked on from the arrival at it until the collect ends.
    /// </summary>
    [HideInInspector] public Transform currentResource;
    /// <summary>
    /// True from the start of a collect swing until the collect animation reports its end.
    /// </summary>
    [HideInInspector] public bool inCollect;
    [HideInInspector] public PlayerStateEnum stateEnum;

    private void Awake()
    {
        animatorController = GetComponent<PlayerAnimationController>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        playerConroller = GetComponent<PlayerConroller>();
        playerManager = GetComponent<PlayerManager>();
        playerInventory = GetComponent<Inventory>();
        enemyDetector = GetComponent<EnemyDetector>();
    }

    private void Update()
    {
        if (currentState != null)
        {
            currentState.UpdateState(this);
        }
    }

    public void TransitionToState(PlayerState nextState)
    {
        if (nextState != null && nextState != remainState)
        {
            currentState = nextState;
        }
    }

    /// <summary>
    /// The notification system limits how often this toast appears, so it may be called every tick.
    /// </summary>
    public void MessageNoAmmo()
    {
        playerManager.notificationEvent.Raise(NotificationType.NoAmmo);
    }
}
