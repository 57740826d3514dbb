/*
 * Drives an enemy that spawns units on a schedule tuned to a pressure level. The constructor rates
 * the player team's power and gives each AI unit type a spawn gap (Frequency). That gap is derived
 * from the unit's own power, the mission's pressure ratio and the unit's share of the player's
 * average power. The constructor also subscribes to loss and victory so the AI switches itself
 * off. Update accumulates elapsed time and pops due timestamps from each unit type's NextSpawns
 * queue, creating a unit through the factory. SetNextSpawns refills the queues in batches from
 * randomly chosen SpawnPatterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Battle.Components;

namespace App.Battle
{
    public class PressureAIPrototype
    {
        /// <summary>
        /// Spawn state of one AI unit type. NextSpawns holds absolute times in the same time base
        /// as timeElapsed, in rising order within each batch.
        /// </summary>
        public class AIUnit
        {
            public string Name;
            public int Frequency;
            public UnitStats Stats;
            public Queue<int> NextSpawns = new Queue<int>();
        }

        /// <summary>
        /// A burst shape. RelativeLength scales the unit's Frequency, and each Coupling entry is
        /// the fraction of that scaled gap waited before the next timestamp.
        /// </summary>
        public class SpawnPattern
        {
            public float RelativeLength;
            public List<float> Coupling;
        }

        private readonly IEntityFactory factory;
        private readonly int playerEntityId;
        private readonly List<AIUnit> units;
        private readonly List<SpawnPattern> patterns;
        private readonly Dictionary<string, float> PrototypePressures = new Dictionary<string, float>();
        private readonly Random rng;

        private float powerPerSecond;
        private float pressureRatio = 1f;
        private int timeElapsed;
        private readonly List<float> unitsPowerPerSecond = new List<float>();

        /// <summary>
        /// Number of patterns at the end of the list that units with an HP bar never draw.
        /// </summary>
        private int nonBossSpawnPatternReserve = 2;

        public PressureAIPrototype(EventReporter events, string missionId, bool enabled, int playerEntityId, IEntityFactory factory,
            List<UnitStats> unitStats, List<UnitStats> playerTeam)
        {
            
            Enabled = enabled;
            this.factory = factory;
            this.playerEntityId = playerEntityId;
            // The generator is seeded from the mission id's hash code, so pattern choices follow
            // that seed.
            rng = new Random(missionId.GetHashCode());
            patterns = GeneratePatterns();
            
            float totalPowerLevel = 0;
            foreach (var stat in playerTeam)
            {
                totalPowerLevel += CalculatePowerLevel(stat);
            }

            // Total player-team power divided by the number of AI unit types; each unit's share of
            // the player's power is derived from this figure.
            float averagePowerLevel = totalPowerLevel / unitStats.Count;

            //What percentage of the total pressure should the unit produce?
            unitsPowerPerSecond = new List<float>
            {
                averagePowerLevel * 1.0f, // 100%
                averagePowerLevel * 1.0f, // 100%
                averagePowerLevel * 0.9f, // 90%
                averagePowerLevel * 0.85f, // 85%
                averagePowerLevel * 0.8f // 80%
            };

            //total pressure level per mission
            PrototypePressures.Add("ep1_main1", 1.8f);
            PrototypePressures.Add("ep1_main2", 2.2f);
            PrototypePressures.Add("ep1_main3", 1.8f);
            PrototypePressures.Add("ep1_main4", 1.9f);
            PrototypePressures.Add("ep1_main5", 0.82f);
            PrototypePressures.Add("ep1_main6", 0.6f);
            PrototypePressures.Add("ep1_main7", 0.6f);
            PrototypePressures.Add("ep1_main8", 0.7f);
            PrototypePressures.Add("ep1_main9", 0.8f);
            PrototypePressures.Add("ep1_main10", 1.1f); 
            PrototypePressures.Add("ep1_main11", 0.8f);
            PrototypePressures.Add("ep1_main12", 0.8f);
            PrototypePressures.Add("ep1_main13", 0.8f);
            PrototypePressures.Add("ep1_main14", 0.85f);
            PrototypePressures.Add("ep1_main15", 0.95f);

            // missionId must be one of the keys above, since the indexer throws
            // KeyNotFoundException otherwise. This must run before CalculateUnits, which divides
            // by pressureRatio.
            pressureRatio = PrototypePressures[missionId];

            units = CalculateUnits(unitStats);

            events.OnLoss += GameOver;
            events.OnVictory += GameOver;
        }

        public bool Enabled { get; set; }

        private void GameOver(MissionRecord record)
        {
            Enabled = false;
        }

        /// <summary>
        /// The argument is added to timeElapsed, so it acts as the time passed since the previous
        /// call.
        /// </summary>
        public void Update(int currentTime)
        {
            if (Enabled)
            {
                timeElapsed += currentTime;

                //Spawn units if any are about to be spawned
                for (var i = 0; i < units.Count; i++)
                {
                    var spawns = units[i].NextSpawns;
                    // Peek throws on an empty queue; the queue is refilled as soon as it empties,
                    // and a unit set up while disabled starts empty, so it is filled here first.
                    if (!spawns.Any())
                    {
                        SetNextSpawns(units[i], timeElapsed);
                    }
                    // Only the head timestamp is checked, so at most one spawn per unit type
                    // happens per call. When the dequeued entry was the last one, it triggers a
                    // refill from the current time instead of a spawn, so each pattern yields one
                    // unit fewer than its Coupling count.
                    if (spawns.Peek() < timeElapsed)
                    {
                        spawns.Dequeue();
                        //If there are no more set spawns, prepare the next few spawns
                        if (!spawns.Any())
                        {
                            SetNextSpawns(units[i], timeElapsed);
                        }
                        //Deploy the unit
                        else
                        {
                            // The unit is created with the player entity as owner, so it takes
                            // that entity's team and spawns just ahead of its position.
                            factory.CreateUnit(playerEntityId, units[i].Stats);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one timestamp per Coupling entry; each gap comes from GetCurrentFrequency and is
        /// added to a running offset from time. For example, Frequency 2000 with the first pattern
        /// (length 1, couplings 0.3 and 1) at time 0 gives gaps of about 3960 and 13200, so
        /// timestamps near 3960 and 17160.
        /// </summary>
        private void SetNextSpawns(AIUnit unit, int time, float delay = 1f)
        {
            var totalPatterns = patterns.Count;
            // HPBar units draw only from the first three patterns, each of which holds two
            // timestamps.
            if (unit.Stats.HPBar)
            {
                totalPatterns = totalPatterns - nonBossSpawnPatternReserve;
            }
            
            //Pick a random pattern and a random timing inside
            var pattern = patterns[rng.Next(totalPatterns)];
            int relativeTiming = 0;
            float relativeFrequency = unit.Frequency * pattern.RelativeLength * delay;
            for (var i = 0; i < pattern.Coupling.Count; i++)
            {
                relativeTiming += (int) GetCurrentFrequency(relativeFrequency * pattern.Coupling[i], time);
                unit.NextSpawns.Enqueue(time + relativeTiming);
            }
        }

        //Hand wavey
        private float CalculatePowerLevel(UnitStats stats)
        {
            // Rough power score: Health / 20 plus Attack over the attack cycle (AttackTiming plus
            // AttackCooldown), then multiplied up for ranged and splash units. For example, Health
            // 200, Attack 10, timing 100 and cooldown 900 give 10.01; a ranged unit with Range 4
            // then gets 40.04.
            float pressure = stats.Health / 20 + (float) stats.Attack / (stats.AttackTiming + stats.AttackCooldown);

            if (stats.Ranged)
            {
                pressure *= 3 + stats.Range / 4f;
            }

            if (stats.Splash)
            {
                pressure *= 3.5f + stats.SplashRange / 2f;
            }

            return pressure;
        }

        private float GetCurrentFrequency(float frequency, int time)
        {
            // Turns a base gap into the actual gap at a given time. The gap is first multiplied by
            // 60000/time clamped to 1..2: that factor is 2 up to time 30000 and reaches 1 by
            // 60000, and time 0 gives infinity and so 2. The result is tripled, capped at 75000
            // and scaled by a sine wave between 0.975 and 1.225. For example, 600 at time 0
            // becomes 1200, then 3600, then about 3960 after the 1.1 factor.
            return Math.Min(75000, Math.Min(60000, frequency * Math.Max(Math.Min(2, 60000 / (float) time), 1)) * 3) *
                (1.1f + (float) Math.Sin(time / 10000f) / 8);
        }

        private List<AIUnit> CalculateUnits(List<UnitStats> unitStats)
        {
            var queue = new List<AIUnit>();
            int index = 0;
            foreach (var stat in unitStats)
            {
                int frequency = 0;

                //How dangerous is this unit?
                float powerLevel = CalculatePowerLevel(stat);

                // The spawn gap grows with the unit's power and shrinks with higher mission
                // pressure or a larger share. For example, power 10, pressure 2 and share 10 give
                // 1000 * 10 / 2 / 10 * 2 = 1000. The index-th unit uses the index-th of the five
                // shares.
                frequency = (int) (1000 * powerLevel / pressureRatio / unitsPowerPerSecond[index] * 2);

                var aiUnit = new AIUnit()
                {
                    Name = stat.Name,
                    Frequency = frequency,
                    Stats = stat
                };

                // Enabled is already set when the constructor calls this, so an enabled AI gets
                // its first batch scheduled from time 0; a disabled one starts empty and is filled
                // in Update.
                if (Enabled)
                {
                    SetNextSpawns(aiUnit, 0, 1f);
                }

                queue.Add(aiUnit);
                index++;
            }

            return queue;
        }

        private List<SpawnPattern> GeneratePatterns()
        {
            // The last two patterns, with three and four timestamps, are the ones HPBar units
            // skip.
            return new List<SpawnPattern>
            {
                new SpawnPattern
                {
                    RelativeLength = 1f,
                    Coupling = new List<float> {0.3f, 1f}
                },
                new SpawnPattern
                {
                    RelativeLength = 1f,
                    Coupling = new List<float> {0.5f, 1f}
                },
                new SpawnPattern
                {
                    RelativeLength = 1f,
                    Coupling = new List<float> {0.7f, 1f}
                },
                new SpawnPattern
                {
                    RelativeLength = 2f,
                    Coupling = new List<float> {0.5f, 0.6f, 1f}
                },
                new SpawnPattern
                {
                    RelativeLength = 2.5f,
                    Coupling = new List<float> {0.4f, 0.5f, 0.6f, 1f}
                }
            };
        }
    }
}
