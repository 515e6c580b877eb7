/*
 * Wears down satiety and thirst over time, outside the global map scene and while the player is
 * alive. Each stat has its own one-shot coroutine: it waits its timer, applies the current
 * decrement, warns when the value drops into 1..10, and deals damage at zero. It then re-arms a
 * flag so Update starts the next tick, which spaces ticks by the timer plus up to one frame.
 * Timers and damage come from PlayerStats.playerBase on enable.
 */
using UnityEngine;

public class PlayerDecrements : MonoBehaviour
{
    #region Variables

    public PlayerStatsSO playerStatsSO;
    public ScenesManager scenesManager;

    private float satietyDecreaseTimer;
    private int satietyDamage;

    private float thirstDecreaseTimer;
    private int thirstDamage;

    private Coroutine decreaseSatietyCoroutine;
    private Coroutine decreaseThirstCoroutine;

    public string satietyKiller = "Satiety";
    public string thirstKiller = "Thirst";

    private bool canSatietyDecrease = true;
    private bool canThirstDecrease = true;

    public NotificationEvent notificationEvent;

    private int oldSatiety;
    private int oldThirst;
    #endregion
    #region UnityMethods

    private void OnEnable()
    {
        satietyDecreaseTimer = PlayerStats.playerBase.satietyDecreaseTimer;
        satietyDamage = PlayerStats.playerBase.satietyDamage;
        thirstDecreaseTimer = PlayerStats.playerBase.thirstDecreaseTimer;
        thirstDamage = PlayerStats.playerBase.thirstDamage;
        // A tick stopped by disabling leaves its flag false, so both flags are re-armed here.
        canSatietyDecrease = true;
        canThirstDecrease = true;
    }

    private void Update()
    {
        // On the global map or after death no new tick starts, but a tick already waiting still
        // finishes.
        if (scenesManager.currentScene != scenesManager.globalMapScene
            && !playerStatsSO.IsPlayerDie())
        {
            if (canSatietyDecrease)
            {
                // The flag is cleared before starting, so later frames do not launch a second tick
                // while this one waits.
                canSatietyDecrease = false;
                if (decreaseSatietyCoroutine != null)
                {
                    StopCoroutine(decreaseSatietyCoroutine);
                    decreaseSatietyCoroutine = null;
                }
                decreaseSatietyCoroutine = StartCoroutine(DecreaseSatietyCoroutine());
            }
            if (canThirstDecrease)
            {
                canThirstDecrease = false;
                if (decreaseThirstCoroutine != null)
                {
                    StopCoroutine(decreaseThirstCoroutine);
                    decreaseThirstCoroutine = null;
                }
                decreaseThirstCoroutine = StartCoroutine(DecreaseThirstCoroutine());
            }
        }
    }
    #endregion
    #region PrivateMethods


    private System.Collections.IEnumerator DecreaseSatietyCoroutine()
    {
        yield return new WaitForSeconds(satietyDecreaseTimer);
        // The old value is kept so the warning fires only on a real drop. For example, 12→9 and
        // 9→6 both warn, while a value that stays at 5 does not.
        oldSatiety = playerStatsSO.playerManager.currentPlayerStats.playerCurrentSatiety;

        playerStatsSO.ChangeSatiety(playerStatsSO.playerManager.currentPlayerStats.playerCurrentFoodDecrement);

        if ((oldSatiety > playerStatsSO.playerManager.currentPlayerStats.playerCurrentSatiety) &&
            (playerStatsSO.playerManager.currentPlayerStats.playerCurrentSatiety <= 10) &&
            (playerStatsSO.playerManager.currentPlayerStats.playerCurrentSatiety > 0))
        {
            notificationEvent.Raise(satietyKiller, NotificationType.LowLevelParameter);
        }

        // Damage repeats on every tick for as long as satiety stays at zero.
        if (playerStatsSO.playerManager.currentPlayerStats.playerCurrentSatiety <= 0)
        {
            playerStatsSO.TakeDamage(satietyDamage, satietyKiller, true);

            notificationEvent.Raise(satietyKiller, NotificationType.DamageFromParameter);
        }
        // Re-arming here is what lets Update schedule the next tick.
        canSatietyDecrease = true;
    }


    private System.Collections.IEnumerator DecreaseThirstCoroutine()
    {
        yield return new WaitForSeconds(thirstDecreaseTimer);
        // Mirrors the satiety tick with the thirst timer, decrement and damage.
        oldThirst = playerStatsSO.playerManager.currentPlayerStats.playerCurrentThirst;
        playerStatsSO.ChangeThirst(playerStatsSO.playerManager.currentPlayerStats.playerCurrentWaterDecrement);
        if ((oldThirst > playerStatsSO.playerManager.currentPlayerStats.playerCurrentThirst) &&
            (playerStatsSO.playerManager.currentPlayerStats.playerCurrentThirst <= 10) &&
            (playerStatsSO.playerManager.currentPlayerStats.playerCurrentThirst > 0))
        {
            notificationEvent.Raise(thirstKiller, NotificationType.LowLevelParameter);
        }

        if (playerStatsSO.playerManager.currentPlayerStats.playerCurrentThirst <= 0)
        {
            playerStatsSO.TakeDamage(thirstDamage, thirstKiller, true);

            notificationEvent.Raise(thirstKiller, NotificationType.DamageFromParameter);
        }
        canThirstDecrease = true;
    }
    #endregion
}
