/*
 * Static balance formulas: cost ordering, level-based scaling of stats and costs, and an
 * attack-rate figure.
 */
using App.Db;
using App.Usr.Data;
using System;

public static class Stats
{
	public static int CostOrdering(Cost left, Cost right)
	{
		if (left.Hard < right.Hard)
			return -1;

		if (left.Hard > right.Hard)
			return 1;

		if (left.Soft < right.Soft)
			return -1;

		if (left.Hard == right.Hard && left.Soft == right.Soft)
			return 0;

		return 1;
	}

	public static int ScaleStat(int baseValue, int stars, int level, float qualityCoef)
	{
		// With stars at 1 the star term is zero, so base 100, level 2 and coef 1 give 100 +
		// 100*1*0.3 = 130.
		return (int)(baseValue + baseValue * (level - 1) * qualityCoef * 0.3f * (1 + (stars - 1f) * (Math.Log10(stars + 10) + stars + 2) / 10.0));
	}

	public static int ScaleCost(int baseValue, int stars, int level, float growthCoef)
	{
		// Integer division makes the cost rise only every 10 levels: base 100, level 25 and coef 1
		// give 100 + 2*10 = 120.
		return baseValue + (level / 10) * (int)(baseValue * growthCoef * 0.1f);
	}

	public static int GetTotalXpValue(CardInfo unit, App.Db.IData data)
	{
	    return 0;
	}

	public static int GetSellCostForUnit(CardInfo unit, App.Db.IData data)
	{
	    return data.Utils.UnitSellCost(unit.Definition, unit.Level, unit.Count);
	}

	public static int GetAttackSpeed(CardInfo unit)
	{
		float castTime = unit.Definition.AttackSpeed + unit.Definition.AttackCooldown;
		if (Math.Abs(castTime) < 0.001f)
		{
			return 0;
		}

		// A castTime of 2.5 gives 4; a castTime of 0.5 gives 20, which is capped to 10.
		return Math.Min(10, (int)(10/castTime));
	}
}
