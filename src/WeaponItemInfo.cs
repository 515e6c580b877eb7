using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon or tool. Its attack and attack speed are added while it is equipped; its attack range
/// replaces the base range (a range not above the base leaves the base).
/// </summary>
[Serializable]
public class WeaponItemInfo : EquipmentItemInfo
{
	[EnumFlags]
	public InstrumentType instrumentType;
	public float durabilityDecrement;
	public int attack;
	public float attackSpeed;
	public float attackRange;
	public AttackAnimation attackAnimation;

	public override void ApplyStats(PlayerStatsSO playerStats, bool apply)
	{
		if (apply)
		{
			playerStats.ChangeAttack(attack);
			playerStats.ChangeAttackSpeed(attackSpeed);
			playerStats.ChangeAttackRange(attackRange);
			playerStats.SetAttackAnimation(attackAnimation);
			playerStats.instrumentType = instrumentType;
		}
		else
		{
			playerStats.ChangeAttack(-attack);
			playerStats.ChangeAttackSpeed(-attackSpeed);
			playerStats.ChangeAttackRange(0);
			playerStats.SetAttackAnimation(AttackAnimation.Hand);
			playerStats.instrumentType = InstrumentType.Hand;
		}
	}

	public override string[] GetStats()
	{
		List<string> stats = new List<string>();
		if (attack != 0)
		{
			stats.Add("_craft_attack");
			stats.Add(attack.ToString());
		}
		if (attackSpeed != 0)
		{
			stats.Add("_craft_attack_speed");
			stats.Add(attackSpeed.ToString());
		}
		if (attackRange != 0)
		{
			stats.Add("_craft_attack_range");
			stats.Add(attackRange.ToString());
		}
		stats.AddRange(base.GetStats());
		return stats.ToArray();
	}
}
