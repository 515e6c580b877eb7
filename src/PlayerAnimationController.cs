using UnityEngine;

/// <summary>
/// Sets the player's Animator parameters. The Animator sits on the active model child, which is
/// chosen at spawn, so it is looked up again whenever the one held is gone or inactive.
/// </summary>
public class PlayerAnimationController : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Hashed once per instance, and the names must match the Animator's parameters.
    /// </summary>
    int currentSpeedFloat = Animator.StringToHash("speed");
    int attackTrigger = Animator.StringToHash("attack");
    int attackAnimationInteger = Animator.StringToHash("attackAnimation");
    int attackSpeedFloat = Animator.StringToHash("attackSpeed");
    int hasItemInHandBool = Animator.StringToHash("hasItemInHand");
    int playerDieTrigger = Animator.StringToHash("playerDie");
    int collectTrigger = Animator.StringToHash("collect");

    private PlayerManager playerManager;

    private void Awake()
    {
        playerManager = GetComponent<PlayerManager>();
    }

    public void SetSpeed(float speed)
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetFloat(currentSpeedFloat, speed);
    }

    /// <summary>
    /// Starts one swing; the weapon's attack animation picks the clip.
    /// </summary>
    public void PlayerAttackEnable()
    {
        Animator a = GetAnimator();
        if (a == null)
            return;
        if (playerManager != null && playerManager.currentPlayerStatsSO != null)
        {
            a.SetInteger(attackAnimationInteger, (int)playerManager.currentPlayerStatsSO.attackAnimation);
        }
        a.SetTrigger(attackTrigger);
    }

    /// <summary>
    /// Speed multiplier of the attack clip.
    /// </summary>
    public void ChangeSpeed(float speed)
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetFloat(attackSpeedFloat, speed);
    }

    public void HasItemInHandEnable()
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetBool(hasItemInHandBool, true);
    }

    public void HasItemInHandDisable()
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetBool(hasItemInHandBool, false);
    }

    /// <summary>
    /// Starts one collect swing.
    /// </summary>
    public void PlayerCollectEnable()
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetTrigger(collectTrigger);
    }

    public void PlayerDieEnable()
    {
        Animator a = GetAnimator();
        if (a != null)
            a.SetTrigger(playerDieTrigger);
    }

    private Animator GetAnimator()
    {
        if (animator == null || !animator.gameObject.activeInHierarchy)
        {
            animator = GetComponentInChildren<Animator>();
        }
        return animator;
    }
}
