/*
 * Owns the player's live PlayerStats. On enable it loads saved stats, keeps one gender model,
 * links itself into the shared PlayerStatsSO and computes the experience threshold. It saves on
 * disable, destroy, quit and pause. The public Change methods change the stats: each adjusts one
 * value, clamps where needed and raises a GameEvent for the UI. HP changes also raise C# events
 * carrying floating-text amounts and handle death. A debuff scales agent speed and animation speed
 * for a time, then restores both from the stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PlayerManager : MonoBehaviour
{
    #region Variables

    public GameObject manModel;
    public GameObject womanModel;
    [Tooltip("Class wich contain all player stats")]
    public PlayerStats currentPlayerStats;
    [Tooltip("SO wich is mirror to current object. For access other object to player statements")]
    public PlayerStatsSO currentPlayerStatsSO;

    public NotificationEvent notificationEvent;

    [Tooltip("Event for PlayerHP UI change")]
    public GameEvent damageEventAdd;
    [Tooltip("Event for PlayerHP UI change")]
    public GameEvent damageEventDec;
    [Tooltip("Event for goldCoin change")]
    public GameEvent goldCoinEvent;
    [Tooltip("Event for techCoin change")]
    public GameEvent techCoinEvent;
    [Tooltip("Event for Satiety UI change")]
    public GameEvent satietyEventAdd;
    [Tooltip("Event for Satiety UI change")]
    public GameEvent satietyEventDec;
    [Tooltip("Event for Thirst UI change")]
    public GameEvent thirstEventAdd;
    [Tooltip("Event for Thirst UI change")]
    public GameEvent thirstEventDec;
    [Tooltip("Event for Power UI change")]
    public GameEvent powerEvent;
    [Tooltip("Event for EXP UI change")]
    public GameEvent expEvent;
    [Tooltip("Event for show player level in UI")]
    public GameEvent levelEvent;
    [Tooltip("Event for show player Armor")]
    public GameEvent armorEvent;
    [Tooltip("Event for show player Attack")]
    public GameEvent attackEvent;
    [Tooltip("Event for show player AttackSpeed")]
    public GameEvent attackSpeedEvent;
    [Tooltip("Event for show player MoveSpeed")]
    public GameEvent moveSpeedEvent;
    [Tooltip("Event for show current AttackRange")]
    public GameEvent attackRange;
    [Tooltip("Event for init UI player stats")]
    public GameEvent showStats;
    [Tooltip("Event for show changed player Name")]
    public GameEvent changeNameEvent;
    [Tooltip("Event for player death")]
    public GameEvent playerDeath;

    /// <summary>
    /// Handle to the running debuff, so a new debuff replaces it.
    /// </summary>
    private Coroutine debuffCoroutine;

    private PlayerConroller playerConroller;
    [HideInInspector] public Inventory playerInventory;
    [HideInInspector] public PlayerAnimationController playerAnimationController;

    [HideInInspector] public string killer;

    private PlayerSoundManager soundManager;

    /// <summary>
    /// Both values are overwritten from playerBase in OnEnable; these initializers apply only
    /// before that.
    /// </summary>
    [HideInInspector] public float nextLevelMultiplier = 1f;
    [HideInInspector] public int firstLevelExpirience = 100;

    [Tooltip("Multiplier to player movement speed")]
    public float movementMultiplier = 4;
    #endregion

    #region UnityMethods

    /// <summary>
    /// Both events are raised with the player transform as sender and a TextEmitEventArgs holding
    /// the positive amount as text.
    /// </summary>
    public event System.EventHandler healEvent;
    public event System.EventHandler dmgEvent;
    public void OnEnable()
    {
        playerConroller = GetComponent<PlayerConroller>();
        playerInventory = GetComponent<Inventory>();
        playerAnimationController = GetComponent<PlayerAnimationController>();
        soundManager = GetComponent<PlayerSoundManager>();

        // If loading returns null, the stats already set on the component are kept.
        PlayerStats _playerStats = new SaveLoadPlayer().LoadPlayer();

        if (_playerStats != null)
        {
            currentPlayerStats = _playerStats;
        }

        // True selects the man model. The other model is destroyed, so gender can't be switched
        // later on this object.
        if (currentPlayerStats.playerGender)
        {
            Destroy(womanModel);
            manModel.gameObject.SetActive(true);
        }
        else
        {
            Destroy(manModel);
            womanModel.gameObject.SetActive(true);
        }
        // Registers this manager so other objects can reach the live stats through the shared
        // asset.
        currentPlayerStatsSO.playerManager = this;

        nextLevelMultiplier = PlayerStats.playerBase.nextLevelMultiplier;
        firstLevelExpirience = PlayerStats.playerBase.firstLevelExpirience;

        // Must run after the two multipliers above are loaded, because the threshold formula uses
        // them.
        ChangeNextLevelExp();

        showStats.Raise();
    }

    public void OnDisable()
    {
        new SaveLoadPlayer().SavePlayer(currentPlayerStats);
        // PlayerPrefs.Save writes pending preference changes to disk, so the save survives an
        // abrupt exit.
        PlayerPrefs.Save();
    }
    public void OnDestroy()
    {
        new SaveLoadPlayer().SavePlayer(currentPlayerStats);
        PlayerPrefs.Save();
    }
    private void OnApplicationQuit()
    {
        new SaveLoadPlayer().SavePlayer(currentPlayerStats);
        PlayerPrefs.Save();
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app pauses, not when it resumes.
        if (pauseStatus)
        {
            new SaveLoadPlayer().SavePlayer(currentPlayerStats);
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region PublicMethods

    /// <summary>
    /// Positive damage lowers HP and negative damage heals. Negative damage, or isDecrement,
    /// bypasses armor. Otherwise armor / 3 is subtracted with integer division, and at least 1 is
    /// always dealt. Example: armor 9 blocks 3, so 10 becomes 7 and 2 becomes 1; armor 2 blocks 0.
    /// </summary>
    public void ChangePlayerHP(int damage, string assasin, bool isDecrement = false)
    {
        if (damage < 0 || isDecrement)
        {
            currentPlayerStats.playerCurrentHP -= damage;
        }
        else if (damage != 0)
        {
            int _block = (currentPlayerStats.playerCurrentArmor / 3);
            damage -= _block;
            if (damage <= 0) damage = 1;
            currentPlayerStats.playerCurrentHP -= damage;
        }

        // Heals are capped at maximum HP.
        if (currentPlayerStats.playerCurrentHP > currentPlayerStats.playerMaximumHP)
        {
            currentPlayerStats.playerCurrentHP = currentPlayerStats.playerMaximumHP;
        }

        // HP is pinned at 0 and the killer is stored before playerDeath is raised, so listeners
        // can read it. This branch runs again on any later hit while HP stays at 0.
        if (currentPlayerStats.playerCurrentHP <= 0)
        {
            currentPlayerStats.playerCurrentHP = 0;
            killer = assasin;
            playerDeath.Raise();
            currentPlayerStats.isDie = true;
            playerAnimationController.PlayerDieEnable();
            playerConroller.PlayerStop();
        }

        // For armored hits this is the amount after armor, so the floating text shows what was
        // actually taken. Heals show the positive amount.
        if (damage > 0)
        {
            if(dmgEvent != null)
            {
                dmgEvent(transform, new TextEmitEventArgs(damage.ToString()));
            }
            damageEventDec.Raise();
        }
        else if (damage < 0)
        {
            if (healEvent != null)
            {
                healEvent(transform, new TextEmitEventArgs((-damage).ToString()));
            }
            damageEventAdd.Raise();
        }
    }

    public void ChangeName (string _name)
    {
        currentPlayerStats.playerName = _name;
        changeNameEvent.Raise();
    }

    public void ChangeGoldCoin(int change)
    {
        currentPlayerStats.goldCoin += change;

        goldCoinEvent.Raise();
    }

    public void ChangeTechCoin(int change)
    {
        currentPlayerStats.techCoin += change;

        techCoinEvent.Raise();
    }

    public void ChangeInventory(int size, bool isPositive)
    {
        playerInventory.ChangeSize(size, isPositive);
    }

    public void ChangeFoodDecrement(int decrement)
    {
        currentPlayerStats.playerCurrentFoodDecrement = currentPlayerStats.playerCurrentFoodDecrement + decrement;
    }

    /// <summary>
    /// Positive values lower satiety and negative values restore it, with an eating sound. The
    /// result is clamped to 0..max; for example, 95 with -10 becomes 100. The event follows the
    /// requested sign even if clamping changed nothing.
    /// </summary>
    public void ChangePlayerSatiety(int changeSatiety)
    {
        if (changeSatiety < 0)
        {
            soundManager.PlayerEat();
        }
        currentPlayerStats.playerCurrentSatiety -= changeSatiety;
        if (currentPlayerStats.playerCurrentSatiety > currentPlayerStats.playerMaximumSatiety)
        {
            currentPlayerStats.playerCurrentSatiety = currentPlayerStats.playerMaximumSatiety;
        }
        if (currentPlayerStats.playerCurrentSatiety < 0)
        {
            currentPlayerStats.playerCurrentSatiety = 0;
        }

        if (changeSatiety > 0)
        {
            satietyEventDec.Raise();
        }
        else if (changeSatiety < 0)
        {
            satietyEventAdd.Raise();
        }
    }

    public void ChangeWaterDecrement(int decrement)
    {
        currentPlayerStats.playerCurrentWaterDecrement = currentPlayerStats.playerCurrentWaterDecrement + decrement;
    }

    /// <summary>
    /// Same convention and clamping as satiety, with a drinking sound on restore.
    /// </summary>
    public void ChangePlayerThirst(int changeThirst)
    {
        if (changeThirst < 0)
        {
            soundManager.PlayerDrink();
        }
        currentPlayerStats.playerCurrentThirst -= changeThirst;
        if (currentPlayerStats.playerCurrentThirst > currentPlayerStats.playerMaximumThirst)
        {
            currentPlayerStats.playerCurrentThirst = currentPlayerStats.playerMaximumThirst;
        }
        if (currentPlayerStats.playerCurrentThirst < 0)
        {
            currentPlayerStats.playerCurrentThirst = 0;
        }
        if (changeThirst > 0)
        {
            thirstEventDec.Raise();
        }
        else if (changeThirst < 0)
        {
            thirstEventAdd.Raise();
        }
    }

    public void ChangePlayerPower(int changePower)
    {
        // Positive values drain power and negative values restore it, clamped to 0..max. The event
        // is raised even when nothing changes.
        currentPlayerStats.playerCurrentPower -= changePower;
        if (currentPlayerStats.playerCurrentPower > currentPlayerStats.playerMaximumPower)
        {
            currentPlayerStats.playerCurrentPower = currentPlayerStats.playerMaximumPower;
        }
        if (currentPlayerStats.playerCurrentPower < 0)
        {
            currentPlayerStats.playerCurrentPower = 0;
        }

        powerEvent.Raise();
    }

    public void ChangePlayerExp(int changeExp)
    {
        // At most one level is gained per call, with the threshold subtracted once. Example: 90 of
        // 100 plus 30 leaves 20 at the next level. Gaining 250 from 0 leaves 150 toward the new
        // threshold.
        currentPlayerStats.playerCurrentExperience += changeExp;

        if (currentPlayerStats.playerCurrentExperience >= currentPlayerStats.playerNextLevelExperience)
        {
            currentPlayerStats.playerCurrentExperience -= currentPlayerStats.playerNextLevelExperience;

            ChangePlayerLevel();
        }

        expEvent.Raise();
    }

    /// <summary>
    /// The threshold is firstLevelExpirience times nextLevelMultiplier once per level above 1,
    /// rounded at each step. Example: 100 and 1.5 at level 3 give 100→150→225; level 1 gives 100. A
    /// long holds large values.
    /// </summary>
    private void ChangeNextLevelExp()
    {
        long nextLevelExp = firstLevelExpirience;

        for (int i = 1; i < currentPlayerStats.playerCurrentLevel; i++)
        {
            nextLevelExp = (long)(Mathf.Round(nextLevelExp * nextLevelMultiplier));
        }

        currentPlayerStats.playerNextLevelExperience = nextLevelExp;
    }

    public void ChangePlayerLevel()
    {
        // The level must rise before the threshold is recomputed, since the formula reads it.
        currentPlayerStats.playerCurrentLevel++;

        ChangeNextLevelExp();

        levelEvent.Raise();
        expEvent.Raise();
        notificationEvent.Raise(currentPlayerStats.playerCurrentLevel.ToString(), NotificationType.NewLevel);
    }

    public void ChangePlayerArmor(int changeArmor)
    {
        currentPlayerStats.playerCurrentArmor = currentPlayerStats.playerCurrentArmor + changeArmor;

        armorEvent.Raise();
    }

    public void ChangePlayerAttack(int changeAttack)
    {
        currentPlayerStats.playerCurrentAttackPower = currentPlayerStats.playerCurrentAttackPower + changeAttack;

        attackEvent.Raise();
    }

    public void ChangePlayerAttackSpeed(float changeAttackSpeed)
    {
        currentPlayerStats.playerCurrentAttackSpeed = currentPlayerStats.playerCurrentAttackSpeed + changeAttackSpeed;

        attackSpeedEvent.Raise();
    }

    public void ChangePlayerMoveSpeed(float changeMoveSpeed)
    {
        // The change is given in percent: +10 adds 0.1 to speed. The agent speed is reset from the
        // stats at once, replacing any debuff scaling still active.
        currentPlayerStats.playerCurrentMovementSpeed = currentPlayerStats.playerCurrentMovementSpeed + changeMoveSpeed / 100;
        gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = currentPlayerStats.playerCurrentMovementSpeed * movementMultiplier;
        moveSpeedEvent.Raise();
    }

    public void ChangePlayerAttackRange(float changeAttackDistance)
    {
        // This sets a value rather than adding to it. The range becomes the larger of the argument
        // and the base distance: with base 1.75, passing 3 gives 3 and passing 1 gives 1.75.
        if (changeAttackDistance > currentPlayerStats.playerAttackDistance)
        {
            currentPlayerStats.playerCurrentAttackDistance = changeAttackDistance;
        }
        else
        {
            currentPlayerStats.playerCurrentAttackDistance = currentPlayerStats.playerAttackDistance;
        }

        attackRange.Raise();
    }

    public void GiveDebaff(float attackSpeedDecrease, float movementSpeedDecrease, float time)
    {
        // A new debuff stops the running one before starting, so only one timer is active.
        if (debuffCoroutine != null)
        {
            StopCoroutine(debuffCoroutine);
            debuffCoroutine = null;
        }
        debuffCoroutine = StartCoroutine(DebufCoroutine(attackSpeedDecrease, movementSpeedDecrease, time));

    }

    private IEnumerator DebufCoroutine(float attackSpeedDecrease, float movementSpeedDecrease, float time)
    {
        // Movement scales the agent's current speed, for example 4 * 0.5 = 2. Attack speed is the
        // stat value times the factor.
        GetComponent<UnityEngine.AI.NavMeshAgent>().speed *= movementSpeedDecrease;
        GetComponent<PlayerAnimationController>().ChangeSpeed(currentPlayerStats.playerCurrentAttackSpeed * attackSpeedDecrease);
        yield return new WaitForSeconds(time);
        // Restores from the stats rather than undoing the multiply, so any stat changes made
        // during the debuff are kept.
        GetComponent<UnityEngine.AI.NavMeshAgent>().speed = currentPlayerStats.playerCurrentMovementSpeed * movementMultiplier;
        GetComponent<PlayerAnimationController>().ChangeSpeed(currentPlayerStats.playerCurrentAttackSpeed);
    }

    public void ShowStats()
    {
        showStats.Raise();
    }
    #endregion
}
