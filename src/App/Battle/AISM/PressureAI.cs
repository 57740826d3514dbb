/*
 * Spawns one character's units and effects on per-unit timers. Each unit keeps a queue of next
 * spawn times; Update adds the frame time to its own clock, and when a unit's first queued time
 * has passed it dequeues it, creates the unit or an effect, and queues the next spawn one
 * Frequency later. SetPressure clears every queue and restarts only units given a positive ratio
 * under positive pressure.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Db;

namespace App.Battle.AISM
{
    public class PressureAI
    {
        const int TeamSize = 5;

        readonly IEntityFactory factory;
        readonly int characterEntityId;
        readonly BattleRandom rng;
        readonly List<PressureAIUnit> units;
        readonly ComponentLookup lookup;
        int timeElapsed;
        IBattleUiModel uiModel;

        public PressureAI(int playerEntityId, IBattleUiModel uiModel, IEntityFactory factory, List<UnitStats> team, LevelConfig levelConfig, IData db, BattleRandom rng, ComponentLookup lookup)
        {
            characterEntityId = playerEntityId;
            this.factory = factory;
            // Each unit's power is compared with a fifth of the reference team's summed power,
            // giving BasePressureCoef.
            units = PrepareUnits(team, PressureAIFormulas.GetTargetDifficultyPowerLevel(levelConfig.Difficulty, db) / TeamSize);
            this.rng = rng;
            this.uiModel = uiModel;
            this.lookup = lookup;
        }

        public void Update(int currentTime)
        {
            // currentTime is a frame duration, accumulated into this object's own clock.
            timeElapsed += currentTime;
            for (int i = 0; i < units.Count; i++)
            {
                Queue<int> nextSpawns = units[i].NextSpawns;
                // At most one spawn per unit happens per Update, and SetNextSpawns queues exactly
                // one entry after each.
                if (nextSpawns.Count > 0 && nextSpawns.Peek() < timeElapsed)
                {
                    nextSpawns.Dequeue();
                    if (!units[i].Stats.EffectOnly)
                    {
                        factory.CreateUnit(characterEntityId, units[i].Stats);
                    }
                    else
                    {
                        CombatSide team = CombatSide.Enemy;
                        // Effects aim at the enemy side unless friendly; the chosen side's
                        // character position is where the nearest target is looked up from.
                        if (units[i].Stats.EffectStats.Friendly) team = Tools.FlipSide(team);
                        var entity = team == CombatSide.Player ? lookup.Logic.PlayerId : lookup.Logic.EnemyId;
                        factory.CreateEffect(characterEntityId, lookup.TargetMemory.NearestTargetFor(team, lookup.Position[entity], true), units[i].Stats.EffectStats);
                    }
                    SetNextSpawns(units[i], timeElapsed);
                }
            }
        }

        public void SetPressure(int currentTime, float mainPressure, List<float> unitRatios, bool[] immediateSpawns)
        {
            for (int i = 0; i < units.Count; i++)
            {
                units[i].NextSpawns.Clear();
                // we skip 0 ratio cause we want pressure ai to manage on its own!
                if (mainPressure > 0 && unitRatios[i] > 0)
                {
                    // Interval is AICooldown over pressure over ratio: cooldown 4000, pressure 2
                    // and ratio 1.25 give 1600.
                    units[i].Frequency = (int) PressureAIFormulas.CalculateNewFrequency(units[i].AICooldown, unitRatios[i], mainPressure);
                    // unitRatios and immediateSpawns are read by unit index here, so they must
                    // cover every unit when pressure is positive.
                    SetNextSpawns(units[i],currentTime, immediateSpawns[i]);
                }
            }
        }

        List<PressureAIUnit> PrepareUnits(List<UnitStats> unitStats, float targetPowerLevelPerUnit)
        {
            var units = new List<PressureAIUnit>(unitStats.Count);
            for (int i = 0; i < unitStats.Count; i++)
            {
                var unit = new PressureAIUnit();
                unit.Name = unitStats[i].Name;
                unit.Stats = unitStats[i];
                var units_power_level = PressureAIFormulas.CalculatePowerLevel(unitStats[i]);
                unit.BasePressureCoef = units_power_level / targetPowerLevelPerUnit;
                unit.AICooldown = unitStats[i].AICooldown;
                units.Add(unit);
            }

            return units;
        }

        void SetNextSpawns(PressureAIUnit unit, int time, bool forceImmediate = false)
        {
            // A forced spawn is queued one time unit after time instead of a full Frequency.
            int freq = forceImmediate ? 1 : unit.Frequency;
            unit.NextSpawns.Enqueue(time + freq);
        }

        public class PressureAIUnit
        {
            public string Name;
            public int Frequency;
            public UnitStats Stats;
            public Queue<int> NextSpawns = new Queue<int>();
            public float BasePressureCoef;
            public float AICooldown;
        }
    }
}
