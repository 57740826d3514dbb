/*
 * Scores units by a power level and turns cooldowns, ratios and pressure into spawn intervals; the
 * target power level sums the scores of a fixed reference team at a given difficulty.
 */
using App.Battle.Components;
using App.Db;
using System;
using System.Collections.Generic;


namespace App.Battle.AISM
{
    public static class PressureAIFormulas
    {
        public static float CalculatePowerLevel(UnitStats stats)
        {
            // Power grows with health and attack rate, is multiplied for ranged units by 3 +
            // range/4 (range 8 gives 5) and for splash by 3.5 + splashRange/2, halved for melee,
            // then divided by the summon cooldown.
            float power_level = (stats.Health / 20 ) + (stats.Attack / ((stats.AttackTiming + stats.AttackCooldown) / 1000f));
            if (stats.Ranged)
                power_level *= 3 + (stats.Range / 4f);
            if (stats.Splash)
                power_level *= (3.5f + stats.SplashRange / 2f) * (stats.Ranged ? 1f : .5f);
            power_level /= stats.SummonCooldown ;
                    
            return power_level;
        }

        public static float CalculateFrequency(float unitPowerLevel, float unitCooldown, float unitRatio, float pressure)
        {
            return (unitPowerLevel / pressure / unitRatio) *1000f*  unitCooldown;
        }

        public static float CalculateNewFrequency(float aiCooldown, float unitRatio, float pressure)
        {
            // Higher pressure or ratio shortens the interval between spawns.
            return (aiCooldown / pressure / unitRatio);
        }

        // returns the summed power level of a reference team of five units at the given difficulty
        public static float GetTargetDifficultyPowerLevel(int difficulty,IData db)
        {
            var list = new List<string>() {"Peasant1", "Wall1", "Grandpa1", "Blacksmith1", "Angela1"};
            float power_level = 0f;
            for (int i = 0; i < list.Count; i++)
            {
                var definition = db.Units[list[i]];
                // Stats are built with an empty list, then Stars, Attack and Health are
                // overwritten with the definition's stars and the difficulty-scaled values before
                // scoring.
                UnitStats tempStats = BattleConfig.CreateUnitFromDefinition(db, definition, new List<string>(), difficulty);
                tempStats.Stars = definition.Stars;
                tempStats.Attack = db.Utils.ScaleAttack(definition, difficulty, null);
                tempStats.Health = db.Utils.ScaleHealth(definition, difficulty, null);
                var unit_power_level = CalculatePowerLevel(tempStats);
                power_level += unit_power_level;
            }
            return power_level;
        }
    }
}
