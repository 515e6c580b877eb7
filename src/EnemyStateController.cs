using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs the enemy's pluggable AI: every Update the current state's actions, then its
/// transitions; a transition to anything but remainState (or null) switches the state. The
/// abilities, MobHealth and the collider sit on the same object. Death disables this component,
/// which stops the AI.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class EnemyStateController : MonoBehaviour
{
    public EnemyState currentState;
    public EnemyState remainState;

    public PlayerStatsSO playerStatsSO;
    public Vector3SO playerPosition;
    public GameEvent enemyAttack;
    public int giveExpirience;

    [HideInInspector] public EnemyAnimationController animatorController;
    [HideInInspector] public NavMeshAgent navMeshAgent;
    public Transform eyes;
    [HideInInspector] public Transform chaseTarget;

    /// <summary>
    /// Patrol points, taken from enemyManager when it is set.
    /// </summary>
    public EnemyManager enemyManager;
    public List<Transform> wayPointList = new List<Transform>();
    [HideInInspector] public int nextWayPoint;
    public float timeToStay;
    [HideInInspector] public float currentStayTimer;

    [HideInInspector] public StateEnum stateEnum;

    [Tooltip("Played once each time the enemy notices the player")]
    public AudioClip detectClip;

    private AudioSource audioSource;
    private float baseSpeed = -1f;
    private Coroutine speedCoroutine;
    private bool detectedLastTick;
    private bool detectedThisTick;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animatorController = GetComponent<EnemyAnimationController>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        KeepBaseSpeed();

        if (enemyManager != null)
        {
            wayPointList = new List<Transform>(enemyManager.wayPointList);
        }

        // Decisions other than Look read chaseTarget without a check, so it starts at the player.
        if (playerStatsSO.playerManager != null)
        {
            chaseTarget = playerStatsSO.playerManager.transform;
        }
    }

    private void Update()
    {
        detectedThisTick = false;

        if (currentState != null)
        {
            currentState.UpdateState(this);
        }

        detectedLastTick = detectedThisTick;

        // The locomotion blend follows the agent's real speed.
        animatorController.SetSpeed(navMeshAgent.velocity.magnitude);
    }

    public void TransitionToState(EnemyState nextState)
    {
        if (nextState != null && nextState != remainState)
        {
            currentState = nextState;
        }
    }

    /// <summary>
    /// Called every tick while the player is seen; the clip plays only on the first tick of each
    /// sighting.
    /// </summary>
    public void DetectSound()
    {
        if (!detectedLastTick && !detectedThisTick)
        {
            audioSource.clip = detectClip;
            audioSource.Play();
        }
        detectedThisTick = true;
    }

    /// <summary>
    /// Adds value to the base speed for time seconds. A new call replaces a running boost, so
    /// repeated pulses keep one boost alive instead of stacking.
    /// </summary>
    public void IncreaseSpeed(float value, float time)
    {
        KeepBaseSpeed();
        if (speedCoroutine != null)
        {
            StopCoroutine(speedCoroutine);
        }
        speedCoroutine = StartCoroutine(SpeedBoost(value, time));
    }

    /// <summary>
    /// The agent's speed before any boost, taken once (a boost may come before this enemy's Start).
    /// </summary>
    private void KeepBaseSpeed()
    {
        if (baseSpeed < 0f)
        {
            baseSpeed = navMeshAgent.speed;
        }
    }

    private IEnumerator SpeedBoost(float value, float time)
    {
        navMeshAgent.speed = baseSpeed + value;
        yield return new WaitForSeconds(time);
        navMeshAgent.speed = baseSpeed;
        speedCoroutine = null;
    }
}
