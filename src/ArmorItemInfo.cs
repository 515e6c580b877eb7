using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Head, chest, pants or boots. Its stats are added while it is equipped; moveSpeed is in percent,
/// and the decrements change how fast satiety and thirst drop.
/// </summary>
[Serializable]
public class ArmorItemInfo : EquipmentItemInfo
{
	public float durabilityDecrement;
	public int armor;
	public float moveSpeed;
	public int foodDecrement;
	public int waterDecrement;

	public override void ApplyStats(PlayerStatsSO playerStats, bool apply)
	{
		int sign = apply ? 1 : -1;

		if (armor != 0)
			playerStats.ChangeArmor(sign * armor);
		if (moveSpeed != 0)
			playerStats.ChangeMoveSpeed(sign * moveSpeed);
		if (foodDecrement != 0)
			playerStats.ChangeFoodDecrement(sign * foodDecrement);
		if (waterDecrement != 0)
			playerStats.ChangeWaterDecrement(sign * waterDecrement);
	}

	public override string[] GetStats()
	{
		List<string> stats = new List<string>();
		if (armor != 0)
		{
			stats.Add("_craft_armor");
			stats.Add(armor.ToString());
		}
		if (moveSpeed != 0)
		{
			stats.Add("_craft_move_speed");
			stats.Add(moveSpeed.ToString());
		}
		if (foodDecrement != 0)
		{
			stats.Add("_craft_food_decrement");
			stats.Add(foodDecrement.ToString());
		}
		if (waterDecrement != 0)
		{
			stats.Add("_craft_water_decrement");
			stats.Add(waterDecrement.ToString());
		}
		stats.AddRange(base.GetStats());
		return stats.ToArray();
	}
}
