/*
 * A plain serializable record of the player's base tuning values with no logic beyond parsing;
 * each field is filled from the JSON key of the same name.
 */
using System;
using UnityEngine;

/// <summary>
/// Base player values from the server ("base-player"); PlayerStats refills its non-saved stats
/// from them.
/// </summary>
[Serializable]
public class PlayerBase
{
    public int playerMaximumHP;
    public int playerMaximumPower;
    public int playerMaximumSatiety;
    public int playerFoodDecrement;
    public int playerMaximumThirst;
    public int playerWaterDecrement;
    public long playerNextLevelExperience;
    public int playerAttackPower;
    public float playerAttackSpeed;
    public float playerMovementSpeed;
    public int playerArmor;
    public float playerAttackDistance;
    public float playerCollectDistance;
    public float playerDetectEnemyRadius;
    public float playerDetectResourceRadius;

    public float playerAttackBonus;
    public float playerGatheringBonus;
    public float playerCraftTimeImprovementBonus;

    public int firstLevelExpirience;
    public float nextLevelMultiplier;

    public float addPowerTimer;
    public int addPower;

    public float satietyDecreaseTimer;
    public int satietyDamage;
    public float thirstDecreaseTimer;
    public int thirstDamage;

    /// <summary>
    /// JsonUtility builds a new instance, so keys missing from the JSON leave their fields at zero,
    /// unknown keys are ignored, and invalid JSON throws an ArgumentException instead of returning
    /// null.
    /// </summary>
    public static PlayerBase CreateFromJson(string json)
    {
        return JsonUtility.FromJson<PlayerBase>(json);
    }
}
