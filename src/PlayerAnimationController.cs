using UnityEngine;

/// <summary>
/// Sets the player's Animator parameters, on the model PlayerManager has switched on.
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
        animator = GetComponentInChildren<Animator>();
    }

    public void SetSpeed(float speed)
    {
        animator.SetFloat(currentSpeedFloat, speed);
    }

    /// <summary>
    /// Starts one swing; the weapon's attack animation picks the clip.
    /// </summary>
    public void PlayerAttackEnable()
    {
        animator.SetInteger(attackAnimationInteger, (int)playerManager.currentPlayerStatsSO.attackAnimation);
        animator.SetTrigger(attackTrigger);
    }

    /// <summary>
    /// Speed multiplier of the attack clip.
    /// </summary>
    public void ChangeSpeed(float speed)
    {
        animator.SetFloat(attackSpeedFloat, speed);
    }

    public void HasItemInHandEnable()
    {
        animator.SetBool(hasItemInHandBool, true);
    }

    public void HasItemInHandDisable()
    {
        animator.SetBool(hasItemInHandBool, false);
    }

    /// <summary>
    /// Starts one collect swing.
    /// </summary>
    public void PlayerCollectEnable()
    {
        animator.SetTrigger(collectTrigger);
    }

    public void PlayerDieEnable()
    {
        animator.SetTrigger(playerDieTrigger);
    }
}
