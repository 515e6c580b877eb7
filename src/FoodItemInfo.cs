using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Food and drink, eaten from the food quick-slot. Equipping it changes no stats.
/// </summary>
[Serializable]
public class FoodItemInfo : BaseItemInfo
{
	public int satiety;
	public int thirst;
	public int health;
	public int power;

	public override DisplayItemStatus DisplayItem()
	{
		return DisplayItemStatus.CountOnly;
	}

	/// <summary>
	/// Eats one item. The player's Change* methods lower a stat by a positive value, so the gains
	/// are passed negated; zero values are skipped, so they raise no events.
	/// </summary>
	public void AddStats(PlayerStatsSO playerStats)
	{
		if (satiety != 0)
			playerStats.ChangeSatiety(-satiety);
		if (thirst != 0)
			playerStats.ChangeThirst(-thirst);
		if (health != 0)
			playerStats.TakeDamage(-health, Name);
		if (power != 0)
			playerStats.ChangePower(-power);
	}

	public override string[] GetStats()
	{
		List<string> stats = new List<string>();
		if (satiety != 0)
		{
			stats.Add("_craft_satiety");
			stats.Add(satiety.ToString());
		}
		if (thirst != 0)
		{
			stats.Add("_craft_thirst");
			stats.Add(thirst.ToString());
		}
		if (health != 0)
		{
			stats.Add("_craft_health");
			stats.Add(health.ToString());
		}
		if (power != 0)
		{
			stats.Add("_craft_power");
			stats.Add(power.ToString());
		}
		return stats.ToArray();
	}
}
