/*
 * Shared asset through which other code changes and queries the player's stats, technologies,
 * travel and attack setup. Nearly every method forwards to the player manager, technologies
 * component or travel controller held in its fields. The attack style and instrument reset to Hand
 * whenever the asset is enabled, and setting an attack style also tells the animation controller
 * whether an item is held in hand. Island names and the travel flag are read and written directly
 * on the player manager's current stats.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PlayerStats/AllStats")]
public class PlayerStatsSO : ScriptableObject
{
    public PlayerManager playerManager;
    public PlayerTechnologies playerTechnologies;
    public CraftQueueController craftQueueController;
    public TravelController travelController;

    /// <summary>
    /// Holds the amount from the latest ChangeExp call; each call overwrites it rather than adding
    /// to it.
    /// </summary>
    [HideInInspector]
    public int addExp;

    public AttackAnimation attackAnimation;
    public InstrumentType instrumentType;


    /// <summary>
    /// Runs when the asset is loaded or enabled, so the attack style and instrument start at Hand
    /// on each such load.
    /// </summary>
    private void OnEnable()
    {
        attackAnimation = AttackAnimation.Hand;
        instrumentType = InstrumentType.Hand;
    }

    public void SetAttackAnimation(AttackAnimation attackAnim)
    {
        attackAnimation = attackAnim;

        // Only Rifle and Spear turn the in-hand flag on; Hand, Bow, Pistolet, Sword and both
        // shield styles turn it off, and any other value leaves it unchanged.
        switch (attackAnimation)
        {
            case AttackAnimation.Hand:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            case AttackAnimation.Bow:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            case AttackAnimation.Pistolet:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            case AttackAnimation.Rifle:
                playerManager.playerAnimationController.HasItemInHandEnable();
                break;
            case AttackAnimation.Spear:
                playerManager.playerAnimationController.HasItemInHandEnable();
                break;
            case AttackAnimation.Sword:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            case AttackAnimation.SpearAndShield:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            case AttackAnimation.SwordAndShield:
                playerManager.playerAnimationController.HasItemInHandDisable();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Forwards the damage and the attacker's name; isDecrement is passed through unchanged and its
    /// effect is decided by the player manager.
    /// </summary>
    public void TakeDamage(int damage, string assasin, bool isDecrement = false)
    {
        playerManager.ChangePlayerHP(damage, assasin, isDecrement);

    }
    public void ChangeGoldCoin(int change)
    {
        playerManager.ChangeGoldCoin(change);
    }
    public void ChangeSatiety(int satiety)
    {
        playerManager.ChangePlayerSatiety(satiety);
    }
    public void ChangeThirst(int thirst)
    {
        playerManager.ChangePlayerThirst(thirst);
    }

    public void ChangePower(int power)
    {
        playerManager.ChangePlayerPower(power);
    }

    public void ChangeExp(int exp)
    {
        addExp = exp;
        playerManager.ChangePlayerExp(exp);
    }
    public void ChangeLevel()
    {
        playerManager.ChangePlayerLevel();
    }

    public void ChangeArmor(int armor)
    {

        playerManager.ChangePlayerArmor(armor);
    }

    public void ChangeAttack(int attack)
    {
        playerManager.ChangePlayerAttack(attack);
    }

    public void ChangeAttackSpeed(float attackSpeed)
    {
        playerManager.ChangePlayerAttackSpeed(attackSpeed);
    }

    public void ChangeMoveSpeed(float moveSpeed)
    {
        playerManager.ChangePlayerMoveSpeed(moveSpeed);
    }

    public void ChangeAttackRange(float attackRange)
    {
        playerManager.ChangePlayerAttackRange(attackRange);
    }

    public void DebufPlayer(float attackSpeedDecrease, float movementSpeedDecrease, float time)
    {
        playerManager.GiveDebaff(attackSpeedDecrease, movementSpeedDecrease, time);
    }

    public void ChangeInventory(int size, bool isPositive)
    {
        playerManager.ChangeInventory(size, isPositive);
    }

    public void ChangeWaterDecrement(int decrement)
    {
        playerManager.ChangeWaterDecrement(decrement);
    }

    public void ChangeFoodDecrement(int decrement)
    {
        playerManager.ChangeFoodDecrement(decrement);
    }

    /// <summary>
    /// Returns the stored gender flag as a plain bool taken from the current stats.
    /// </summary>
    public bool PlayerGender()
    {
        return playerManager.currentPlayerStats.playerGender;
    }

    /// <summary>
    /// A missing player manager counts as a dead player, so callers get true when no player is
    /// linked.
    /// </summary>
    public bool IsPlayerDie()
    {
        if(playerManager != null)
        {
            return playerManager.currentPlayerStats.isDie;
        } else
        {
            return true;
        }
    }

    public void ShowPlayerStats()
    {
        playerManager.ShowStats();
    }

    /// <summary>
    /// LearnTechnology, StartBuild and EndBuild pass the technology id straight to the technologies
    /// component.
    /// </summary>
    public void LearnTechnology(int id)
    {
        playerTechnologies.LearnTechnologie(id);
    }

    public void StartBuild(int id)
    {
        playerTechnologies.StartBuildStudied(id);
    }

    public void EndBuild(int id)
    {
        playerTechnologies.EndBuildStudied(id);
    }

    /// <summary>
    /// IsBuild asks the technologies component for its building check and IsLearned for its
    /// learning check, both by id.
    /// </summary>
    public bool IsBuild(int id)
    {
        return playerTechnologies.DoYouHaveThisBuilding(id);
    }

    public bool IsLearned(int id)
    {
        return playerTechnologies.DoYouHaveThisLearning(id);
    }

    public bool PlayerInBuilding()
    {
        return playerTechnologies.PlayerInBuilding();
    }

    public TechnologyState TechnologyState(int id)
    {
        return playerTechnologies.StateTechnology(id);
    }

    public void ChangeTechCoin(int change)
    {
        playerManager.ChangeTechCoin(change);
    }

    /// <summary>
    /// Island names live on the player manager's current stats, so these getters and setters share
    /// state with anything else reading those stats.
    /// </summary>
    public string PrevIsland()
    {
        return playerManager.currentPlayerStats.fromIsland;
    }

    public void SetPrevIsland(string name)
    {
        playerManager.currentPlayerStats.fromIsland = name;
    }

    public string TargetIsland()
    {
        return playerManager.currentPlayerStats.toIsland;
    }

    public void SetTargetIsland(string name)
    {
        playerManager.currentPlayerStats.toIsland = name;
    }

    /// <summary>
    /// Only starts the travel controller; the inWalking flag read by InTravel lives on the player
    /// stats and is not set here.
    /// </summary>
    public void StartTravel(float time)
    {
        travelController.StartTravel(time);
    }
    public bool InTravel()
    {
        return playerManager.currentPlayerStats.inWalking;
    }
}
