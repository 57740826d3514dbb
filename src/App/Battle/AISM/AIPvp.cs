/*
 * Plays one side of a player-versus-player battle by pressing that side's unit summon buttons. At
 * construction every summon button is scored and split into tank types (Meats) and damage types
 * (Deeps). Visual-added and health-removed events then keep a count of living own units per tank
 * type and a running sum of enemy damage per second. Each Run stores the total time and calls
 * Update, which runs due scheduled commands, decides whether more tanks are needed and picks
 * buttons. A chosen button is not pressed at once: Use holds it with a random delay, a later
 * Update presses it if still available, and victory or loss stops the AI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Battle.Components;
using App.Battle.Processors;
using App.Battle.Skills;
using Lib.ECS;
using UnityEngine;

namespace App.Battle.AISM
{
    public class AIPvp : GameProcessor
    {
        const int WhirlwindUseDistance = 8;

        const int EnergyTempo = 25000;
        readonly int charId;
        readonly int opponentId;
        readonly IBattleUiModel battleModel;
        readonly ComponentLookup lookup;
        readonly TargetMemoryProcessor targets;
        readonly BattleLogic logic;
        readonly FilterCondition filterUnitsOnly;
        readonly FilterCondition filterWoundedOnly;
        public bool Paused {get; set;}
        int myUnitCount;
        int enemyUnitCount;
        bool gameOver;
        int timeElapsed;
        int aiTier;
        /// <summary>
        /// Tank types, highest health per second first; Meats[0] takes the larger weight in
        /// CalculateTankNeeds.
        /// </summary>
        List<AIUnit> Meats;
        /// <summary>
        /// Non-tank types, ordered by damage per second once AnalyzeTeam finishes.
        /// </summary>
        List<AIUnit> Deeps;
        int distance;
        /// <summary>
        /// Sum of CalculateDeeps over enemy units counted in OnVisualAdded and not yet removed; it
        /// scales every tank's Needed value.
        /// </summary>
        float totalEnemyDeeps;
        /// <summary>
        /// EvaluateScheduled executes and removes each command once its ScheduledTime is reached.
        /// </summary>
        public List<BaseAICommand> Commands;

        BattleRandom rng;
        int waitUntilTimeElapsed;
        /// <summary>
        /// Button chosen by Use but not yet pressed; while it is set, Update does nothing else.
        /// </summary>
        IBattleUiButtonModel useWhenDone;
        AIModes mode;
        /// <summary>
        /// EnemyPvpAi mode plays the enemy side and starts running; any other mode plays the
        /// player side and starts paused.
        /// </summary>
        public AIPvp(BattleLogic logic, ComponentLookup lookup, BattleConfig config, int aiTier, TargetMemoryProcessor targets, BattleRandom rng, AIModes mode) : base(lookup, Filter.CreateFilter(lookup.Character))
        {
            this.mode = mode;
            if (mode == AIModes.EnemyPvpAi)
            {
                charId = logic.EnemyId; 
                opponentId = logic.PlayerId;
                Paused = false;
            }
            else
            {
                charId = logic.PlayerId;
                opponentId = logic.EnemyId;
                Paused = true;
            }
            this.lookup = lookup;
            this.targets = targets;
            this.logic = logic;
            distance = config.Level.Distance;
            this.aiTier = aiTier;
            this.rng = rng;
            battleModel = logic.GetBattleModel(charId);
            filterUnitsOnly = new FilterUnitOnly();
            filterWoundedOnly = new FilterAnd(filterUnitsOnly, new FilterConditionWounded());
            // A unit is counted when its visual appears and uncounted when its Health component is
            // removed.
            lookup.Health.OnRemoved += OnUnitDestroyed;
            lookup.Visual.OnAdded += OnVisualAdded;
            logic.Events.OnLoss += OnGameOver;
            logic.Events.OnVictory += OnGameOver;
            Meats = new List<AIUnit>();
            Deeps = new List<AIUnit>();
            // AnalyzeTeam needs battleModel, lookup and both lists set first, since it reads the
            // buttons and fills Meats and Deeps.
            AnalyzeTeam();
            Commands = new List<BaseAICommand>();
        }

        protected override void Run(IRunContext context)
        {
            // While either character lacks Health, nothing runs and timeElapsed stays put.
            if (!context.Manager.EntityHas(charId, Components.Health.Id) || !context.Manager.EntityHas(opponentId, Components.Health.Id))
            {
                return;
            }
        
            timeElapsed = context.TotalTime;
            Update();
        }

        public void Update()
        {
            if (Paused || gameOver) return;
            // Once the delay is over, the held button is pressed only if still available and is
            // dropped either way, so it is never retried.
            if (useWhenDone != null)
            {
                if (timeElapsed >= waitUntilTimeElapsed)
                {
                    if (useWhenDone.Available) useWhenDone.InternalUse();
                    useWhenDone = null;
                }
                else return;
                
            }
            EvaluateScheduled();
                var tanksNeeded = EvaluateTanks(CalculateTankNeeds());
                if (tanksNeeded)
                {
                    for (int i = 0; i < Meats.Count; i++)
                    {
                        // Only tank types with fewer living units than Needed are chosen; each Use
                        // replaces the held button, so the last one chosen in a pass is the one
                        // pressed.
                        if ((Meats[i].Button.Available) && (Meats[i].LivingCount < Meats[i].Needed))
                        {
                            Use(Meats[i].Button);
                        }
                    }
                }

                // Damage units are considered only when no tanks are needed; by the same
                // replacement, the last available entry of Deeps is the one held.
                if (!tanksNeeded)
                {
                    for (int i = 0; i < Deeps.Count; i++)
                    {
                        if (Deeps[i].Button.Available)
                        {
                            Use(Deeps[i].Button);
                        }
                    }
                }
        }
        void OnVisualAdded(int entity)
        {
            // Only entities matching the combined Stats and Health ids are counted; the Team
            // comparison splits own units from enemies.
            if(logic.Manager.EntityHas(entity, lookup.Stats.Id | lookup.Health.Id))
            {
                if (lookup.Team[entity] == lookup.Team[charId])
                {
                    for (int i = 0; i < Meats.Count; i++)
                    {
                        if (Meats[i].Stats == lookup.Stats[entity]) Meats[i].LivingCount++;
                    }

                    myUnitCount++;
                }
                else
                {
                    totalEnemyDeeps += CalculateDeeps(lookup.Stats[entity]);
                    enemyUnitCount++;
                }
            }
        }
        void OnUnitDestroyed(int entity)
        {
            // Only Stats is checked because this runs as Health is removed; it undoes the tallies
            // OnVisualAdded made for the entity.
            if(logic.Manager.EntityHas(entity, lookup.Stats.Id))
            {
                if (lookup.Team[entity] == lookup.Team[charId])
                {
                    for (int i = 0; i < Meats.Count; i++)
                    {
                        if (Meats[i].Stats == lookup.Stats[entity]) Meats[i].LivingCount--;
                    }

                    myUnitCount--;
                }
                else
                {
                    totalEnemyDeeps -= CalculateDeeps(lookup.Stats[entity]);
                    enemyUnitCount--;
                }
            }
        }

        void OnGameOver(MissionRecord record)
        {
            gameOver = true;
        }

        void EvaluateScheduled()
        {
            // Due commands run inside the RemoveAll predicate, so each executes once and leaves
            // the list in the same step.
            Commands.RemoveAll(x =>
            {
                if (x.ScheduledTime <= timeElapsed)
                {
                    x.Execute();
                    return true;
                }

                return false;
            });
        }

        void FreezeAI(int extra = 0)
        {
            // Random delay below 500 divided by the tier (tier 0 counts as 1) plus extra: tier 2
            // draws rng.Next(250) and tier 5 rng.Next(100), so higher tiers press sooner.
            waitUntilTimeElapsed = timeElapsed + (rng.Next(500 / Math.Max(1,aiTier))) + extra;
        }

        void Use(IBattleUiButtonModel button)
        {
            useWhenDone = button;
            FreezeAI(0);
        }

        /// <summary>
        /// Keeps the tank need if any tank button is available or the charge cannot pay for any
        /// tank; if every tank button is unavailable although the charge could already buy one, the
        /// need is dropped so damage units are used instead.
        /// </summary>
        bool EvaluateTanks(bool tanksNeeded)
        {
            if (tanksNeeded)
            {
                bool delayed = false;
                for (int i = 0; i < Meats.Count; i++)
                {
                    delayed |= Meats[i].Button.Available;
                }

                if (!delayed)
                {
                    bool hardCapped = false;
                    for (int i = 0; i < Meats.Count; i++)
                    {
                        hardCapped |= (Meats[i].Stats.Cost <= lookup.Charging[charId].CurrentCharge);
                    }

                    tanksNeeded &= !hardCapped;
                }
            }

            return tanksNeeded;
        }
        bool CalculateTankNeeds()
        {
            // Enemy damage is shared over the tank types, weighted 1.5 for the top type and 0.75
            // for the rest: with totalEnemyDeeps 30, two types and Hps 10, 30 / 10 / 2 * 1.5 =
            // 2.25, rounded up to 3.
            Meats[0].Needed = (int) Math.Ceiling(totalEnemyDeeps / Meats[0].Hps / Meats.Count*1.5f);
            for (int i = 1; i < Meats.Count; i++)
            {
                Meats[i].Needed = (int) Math.Ceiling(totalEnemyDeeps / Meats[i].Hps / Meats.Count*0.75f);
            }
            int total = Meats.Sum(x=>x.LivingCount);

            // Tanks are needed while living tanks fall short of the total needed and fewer than
            // 1 + distance/12 live. With distance 24, tanks are asked for until three live.
            return total < Meats.Sum(x => x.Needed) && total < 1 + distance/12;

        }
        float CalculateDeeps(UnitStats stats)
        {
            // Attack per second, with cooldown plus timing in milliseconds: attack 50 over 800 +
            // 200 ms gives 50. A zero interval returns the raw attack instead.
            if (stats.AttackCooldown + stats.AttackTiming == 0) return stats.Attack;
            return stats.Attack / (((float)stats.AttackCooldown + (float) stats.AttackTiming) / 1000f);
        }

        AIUnit AnalyzeUnit(IBattleUiButtonModel x)
        {
            var stats = lookup.Stats[x.Entity];
            // Rates are spread over the summon cooldown in seconds: health 300 with a 3000 ms
            // cooldown gives Hps 100.
            var time = (stats.SummonCooldown / 1000f);
            return new AIUnit()
            {
                Stats = stats,
                AoEThreat = IsMajorAoEThreat(stats),
                Hps = stats.Health / time,
                Dps = CalculateDeeps(stats) / time,
                Ecs = stats.Cost / time,
                Button = x
            };
        }


        void AnalyzeTeam()
        {
            var tmpList = new List<AIUnit>();
            tmpList.AddRange(battleModel.UnitButtons.Select(x => AnalyzeUnit(x)));
            tmpList = tmpList.OrderByDescending(x => x.Hps).ToList();
            foreach (var unit in tmpList)
            {
                if (unit.Stats.UnitType == UnitTypes.Tank)
                {
                    Meats.Add(unit);
                }
                else
                {
                    Deeps.Add(unit);
                }
            }
            
            // Without a tank type, up to the two highest-Hps units stand in as tanks; they also
            // stay in Deeps, so either path can choose them.
            if (Meats.Count == 0)
            {
                int range = Math.Min(2, Deeps.Count);
                Meats.AddRange(Deeps.GetRange(0, range));
            }
            
            Deeps = Deeps.OrderByDescending(x => x.Dps).ToList();
        }

        bool IsMajorAoEThreat(UnitStats stats)
        {
            // Splash or any of three named perks marks an area threat, stored in AIUnit.AoEThreat.
            if (stats.Splash)
            {
                return true;
            }

            if (stats.Perks.Contains("LivingBomb") || stats.Perks.Contains("Suicider1") || stats.Perks.Contains("Mine1"))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Scored summon button: per-second rates from AnalyzeUnit plus the living and needed counts
    /// behind tank choices.
    /// </summary>
    public class AIUnit
    {
        public UnitStats Stats;
        public float Hps;
        public float Dps;
        public float Ecs;
        public bool AoEThreat;
        public int LivingCount;
        public int Needed;
        public float Value;
        public IBattleUiButtonModel Button;

        public override string ToString()
        {
            return $"AIUnit {Stats.Name}, Hps({Hps}), dps({Dps}), ecs({Ecs}), value({Value})";
        }
    }
}
