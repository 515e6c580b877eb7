/*
 * Serializable player record saved and loaded as JSON. Fields without NonSerialized persist: HP,
 * power, satiety, thirst, level, experience, coins, name, gender, death, travel state and class.
 * Maxima, decrements, combat values and radii come instead from the static playerBase through
 * DefParams, both on construction and after CreateFromJson. DefParams also resets current combat
 * values to base, clamps persisted values to the maxima and sets one class bonus. Changes made
 * only to non-persisted current values are therefore rebuilt from the base on load.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStats
{
    #region Variables

    /// <summary>
    /// Static and shared by all instances; DefParams, PlayerManager and PlayerDecrements read
    /// defaults from it.
    /// </summary>
    [System.NonSerialized] public static PlayerBase playerBase = new PlayerBase();
    public string googleID = "2"; 
    #region PlayerStatsHP
    [System.NonSerialized]public int playerMaximumHP = 100;
    public int playerCurrentHP = 100;
    #endregion
    #region Hungry
    [System.NonSerialized] public int playerMaximumPower = 100;
    public int playerCurrentPower = 100;

    [System.NonSerialized] public int playerMaximumSatiety = 100;
    public int playerCurrentSatiety = 100;

    [System.NonSerialized] public int playerFoodDecrement;
    [System.NonSerialized] public int playerCurrentFoodDecrement;

    [System.NonSerialized] public int playerMaximumThirst = 100;
    public int playerCurrentThirst = 100;

    [System.NonSerialized] public int playerWaterDecrement;
    [System.NonSerialized] public int playerCurrentWaterDecrement;
    #endregion
    #region EXP
    public int playerCurrentLevel = 1;

    /// <summary>
    /// Not persisted; PlayerManager recomputes it from the level.
    /// </summary>
    [System.NonSerialized] public long playerNextLevelExperience = 100;
    public long playerCurrentExperience = 0;
    #endregion
    #region CombatParam
    [System.NonSerialized] public int playerAttackPower = 7;
    [System.NonSerialized] public int playerCurrentAttackPower = 5;

    [System.NonSerialized] public float playerAttackSpeed = 1;
    [System.NonSerialized] public float playerCurrentAttackSpeed = 1;

    [System.NonSerialized] public float playerMovementSpeed = 1;
    [System.NonSerialized] public float playerCurrentMovementSpeed = 1;
    [System.NonSerialized] public int playerArmor = 0;
    [System.NonSerialized] public int playerCurrentArmor = 0;

    #endregion

    public bool playerGender = true;
    public string playerName = "NoNamedPlayer";

    [System.NonSerialized] public float playerAttackDistance = 1.75f;
    [System.NonSerialized] public float playerCollectDistance = 0.55f;
    [System.NonSerialized] public float playerCurrentAttackDistance = 1.75f;
    [System.NonSerialized] public float playerDetectEnemyRadius = 10;
    [System.NonSerialized] public float playerDetectResourceRadius = 6;

    public int goldCoin = 50;
    public int techCoin = 5;

    /// <summary>
    /// Persisted, so stats saved while dead load as dead.
    /// </summary>
    public bool isDie = false;

    public bool isSpawnInLocation = false;
    public string fromIsland = "L01_Home";
    public string toIsland;
    public bool inWalking = false;
    public float timeWalking;
    #endregion

    #region Constructors

    /// <summary>
    ///During initialisation, we initialize battle parameters with basic values, and fillers with deviations for current use.
    /// </summary>
    public PlayerStats()
    {
        DefParams(this); // for static stats and curent stats in player build
    }

    /// <summary>
    /// FromJson fills only serialized fields; DefParams then rebuilds the derived ones.
    /// </summary>
    public static PlayerStats CreateFromJson(string jsonString)
    {
        PlayerStats stat = JsonUtility.FromJson<PlayerStats>(jsonString);
        DefParams(stat);
        return stat;
    }

    private static void DefParams(PlayerStats _playerStats)
    {
        _playerStats.playerMaximumHP = playerBase.playerMaximumHP;
        _playerStats.playerMaximumPower = playerBase.playerMaximumPower;
        _playerStats.playerMaximumSatiety = playerBase.playerMaximumSatiety;
        _playerStats.playerFoodDecrement = playerBase.playerFoodDecrement;
        _playerStats.playerMaximumThirst = playerBase.playerMaximumThirst;
        _playerStats.playerWaterDecrement = playerBase.playerWaterDecrement;
        _playerStats.playerNextLevelExperience = playerBase.playerNextLevelExperience;
        _playerStats.playerAttackPower = playerBase.playerAttackPower;
        _playerStats.playerAttackSpeed = playerBase.playerAttackSpeed;
        _playerStats.playerMovementSpeed = playerBase.playerMovementSpeed;
        _playerStats.playerArmor = playerBase.playerArmor;
        _playerStats.playerAttackDistance = playerBase.playerAttackDistance;
        _playerStats.playerCollectDistance = playerBase.playerCollectDistance;
        _playerStats.playerDetectEnemyRadius = playerBase.playerDetectEnemyRadius;
        _playerStats.playerDetectResourceRadius = playerBase.playerDetectResourceRadius;

        // Current combat values restart at base values here, after the base values are copied in
        // just above.
        _playerStats.playerCurrentAttackDistance = _playerStats.playerAttackDistance;
        _playerStats.playerCurrentArmor = _playerStats.playerArmor;
        _playerStats.playerCurrentAttackPower = _playerStats.playerAttackPower;
        _playerStats.playerCurrentAttackSpeed = _playerStats.playerAttackSpeed;
        _playerStats.playerCurrentFoodDecrement = _playerStats.playerFoodDecrement;
        _playerStats.playerCurrentMovementSpeed = _playerStats.playerMovementSpeed;
        _playerStats.playerCurrentWaterDecrement = _playerStats.playerWaterDecrement;

        // Clamps only from above: a saved HP of 120 under a maximum of 100 becomes 100. Lower
        // values are left as they are.
        if (_playerStats.playerCurrentHP > _playerStats.playerMaximumHP)
        {
            _playerStats.playerCurrentHP = _playerStats.playerMaximumHP;
        }

        if (_playerStats.playerCurrentPower > _playerStats.playerMaximumPower)
        {
            _playerStats.playerCurrentPower = _playerStats.playerMaximumPower;
        }

        if (_playerStats.playerCurrentSatiety > _playerStats.playerMaximumSatiety)
        {
            _playerStats.playerCurrentSatiety = _playerStats.playerMaximumSatiety;
        }

        if (_playerStats.playerCurrentThirst > _playerStats.playerMaximumThirst)
        {
            _playerStats.playerCurrentThirst = _playerStats.playerMaximumThirst;
        }

        // Each listed class sets exactly one bonus. Any other class leaves all three bonuses at
        // their defaults.
        switch(_playerStats.playerClass)
        {
            case PlayerClass.Pirate:
                _playerStats.currentPlayerAttackBonus = playerBase.playerAttackBonus;
                break;
            case PlayerClass.Inventor:
                _playerStats.currentPlayerGatheringBonus = playerBase.playerGatheringBonus;
                break;
            case PlayerClass.Sailor:
                _playerStats.currentPlayerCraftTimeImprovementBonus = playerBase.playerCraftTimeImprovementBonus;
                break;
        }
    }

    #endregion

    /// <summary>
    /// Serialized, so the class persists and DefParams can choose the bonus after loading.
    /// </summary>
    public PlayerClass playerClass;

    [System.NonSerialized] public float currentPlayerAttackBonus;
    [System.NonSerialized] public float currentPlayerGatheringBonus;
    [System.NonSerialized] public float currentPlayerCraftTimeImprovementBonus;
}
