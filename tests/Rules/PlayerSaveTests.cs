/*
 * Saves a PlayerStats with SaveLoadPlayer and loads it back. Loading is expected to keep saved
 * values such as name, gold and satiety. It rebuilds attack power, armor and bonuses from the
 * static PlayerStats.playerBase in force at load time, and caps saved values at its maximums. Both
 * tests assign playerBase first, because the expected values depend on it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerSaveTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own data directory.
    /// </summary>
    public PlayerSaveTests()
    {
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "rules-" + Path.GetRandomFileName());
        EngineHost.Reset();
    }

    [Fact]
    public void SavedPlayerComesBackWithNonSavedStatsRebuiltAndCapped()
    {
        PlayerStats.playerBase = new PlayerBase { playerMaximumHP = 100, playerMaximumSatiety = 100, playerMaximumThirst = 100, playerMaximumPower = 100, playerAttackPower = 7, playerArmor = 2, playerGatheringBonus = 0.25f, playerAttackBonus = 0.5f };
        var saver = new SaveLoadPlayer();
        var stats = new PlayerStats { playerName = "Ann", playerClass = PlayerClass.Inventor, playerCurrentHP = 90, playerCurrentSatiety = 95, goldCoin = 12 };
        // 40 is expected to be dropped: the loaded value is 9, the attack power of the base set
        // before loading.
        stats.playerCurrentAttackPower = 40;
        saver.SavePlayer(stats);

        // The base values drop before the next load: saved values above them are capped.
        PlayerStats.playerBase = new PlayerBase { playerMaximumHP = 80, playerMaximumSatiety = 100, playerMaximumThirst = 100, playerMaximumPower = 100, playerAttackPower = 9, playerArmor = 3, playerGatheringBonus = 0.25f, playerAttackBonus = 0.5f };
        // Saved HP 90 is above the new maximum 80, so it loads as 80. Satiety 95 stays under 100
        // and is kept.
        PlayerStats loaded = saver.LoadPlayer();

        Assert.Equal("Ann", loaded.playerName);
        Assert.Equal(12, loaded.goldCoin);
        Assert.Equal(80, loaded.playerCurrentHP);
        Assert.Equal(95, loaded.playerCurrentSatiety);
        Assert.Equal(9, loaded.playerCurrentAttackPower);
        Assert.Equal(3, loaded.playerCurrentArmor);
        Assert.Equal(0.25f, loaded.currentPlayerGatheringBonus);
        // The attack bonus is expected to come back as 0 even though the base holds 0.5.
        Assert.Equal(0f, loaded.currentPlayerAttackBonus);
    }

    [Fact]
    public void NoSaveGivesFreshStats()
    {
        PlayerStats.playerBase = new PlayerBase { playerMaximumHP = 100 };
        // An empty string under the save key counts as no save, giving the default name and HP
        // equal to the base maximum.
        PlayerPrefs.SetString("player_save", "");

        PlayerStats loaded = new SaveLoadPlayer().LoadPlayer();

        Assert.Equal("NoNamedPlayer", loaded.playerName);
        Assert.Equal(100, loaded.playerCurrentHP);
    }
}
