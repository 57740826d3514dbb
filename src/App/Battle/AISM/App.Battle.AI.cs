/*
 * Picks where along a one-dimensional lane to drop an area spell. The constructor chooses a
 * per-unit scoring function from the spell type. Evaluate adds each unit's score into one-metre
 * segments across the level, then slides a window as wide as the spell area over them. It stores
 * the heaviest window's total in Weight and that window's location, converted back to level
 * coordinates, in BestPosition. Every scorer reads health, stats, effect power and position
 * through the shared ComponentLookup and receives the caster entity as its source.
 */
using Lib.ECS;
using System.Collections.Generic;
using System.Linq;
using System;
using App.Battle.Components;
using App.Battle.Processors;
using App.Battle;
namespace App.Battle.AISM
{
    public class SpellPlacementAnalyser
    {
        /// <summary>
        /// Score totals, one per metre of level length; Evaluate clears them at the start of every
        /// call.
        /// </summary>
        private readonly float[] segments;
        /// <summary>
        /// Offset that maps level positions, which are centred on zero, to segment indices that
        /// start at zero.
        /// </summary>
        private readonly int halfLevelLength;
        private readonly ComponentLookup lookup;

        private const int fidelity = 1;//1 segment = 1 meter

        //spell related parameters
        private Func<int, int, float> scoringFunc;
        private float areaSize;
        private bool centering;

        private int entitySource;

        public SpellPlacementAnalyser(int source, ComponentLookup lookup, int levelLength, string spellType, float areaSize, bool center)
        {
            this.lookup = lookup;
            segments = new float[levelLength];
            this.halfLevelLength = levelLength / 2;
            this.areaSize = areaSize;
            this.centering = center;
            this.entitySource = source;
            // Unknown spell types fall back to ScoreOne, so the best spot is simply where the most
            // units stand.
            switch (spellType)
            {
                case "Lightning":
                    scoringFunc = ScoreUnitForDamage;
                    break;
                case "FirePillar":
                    scoringFunc = ScoreStaticUnitForDamage;
                    break;
                case "Healing":
                    scoringFunc = ScoreUnitForHealing;
                    break;
                case "Battlerage":
                    scoringFunc = ScoreUnitForBuff;
                    break;
                case "Slow":
                case "DeepFreeze":
                    scoringFunc = ScoreUnitForDebuff;
                    break;
                case "Hurricane":
                    scoringFunc = ScoreHurricane;
                    break;
                default:
                    scoringFunc = ScoreOne;
                    break;
            }
        }

        public float Weight { get; private set; }
        public float BestPosition { get; private set; }

        /// <summary>
        /// Each call overwrites Weight and BestPosition, so call it again whenever units move or
        /// the list changes.
        /// </summary>
        public void Evaluate(List<int> units)
        {
            this.Weight = 0;

            for(int i = 0; i < segments.Length; ++i)
            {
                segments[i] = 0;
            }

            for(int i = 0; i < units.Count; ++i)
            {
                //convert position to segment
                int seg = (int)((lookup.Position[units[i]] + halfLevelLength) * fidelity);
                // With a level length of 20 (half 10), a unit at -3.4 lands in segment 6. The int
                // cast truncates toward zero, so -10.5 still maps to segment 0, and units further
                // out are skipped.
                if(seg >= 0 && seg < segments.Length)
                {
                    segments[seg] += scoringFunc(units[i], this.entitySource);
                }
            }

            // Primes the window with the first spellSegs segments. The loop below slides it one
            // segment at a time, subtracting the segment leaving on the left and adding the one
            // entering on the right.
            int spellSegs = (int)(areaSize * fidelity);
            int bestSeg = 0;
            for(int i = 0; i < spellSegs && i < segments.Length; ++i)
            {
                this.Weight += segments[i];
            }

            float currentWeight = this.Weight;
            for(int i = 1; i <= segments.Length - spellSegs; ++i)
            {
                currentWeight -= segments[i - 1];
                currentWeight += segments[i + spellSegs - 1];

                // A later window replaces the best only if it scores above zero and at least ties
                // it. Ties therefore go to the rightmost window, and when every window is zero the
                // answer stays at segment 0.
                if(currentWeight > 0 && currentWeight >= Weight)
                {
                    Weight = currentWeight;
                    bestSeg = i;
                }
            }
            BestPosition = bestSeg;
            // Non-centring spells cast by the enemy aim at the window's right end; everything else
            // aims at its middle. For example, bestSeg 5 with a 3-segment area gives 6.5 when
            // centred, and 6.5 - 10 = -3.5 in a 20-long level.
            if(!centering && lookup.Team[entitySource] == CombatSide.Enemy)
            {
                BestPosition += spellSegs;
            }
            else
            {
                BestPosition += spellSegs / 2f;
            }

            BestPosition = BestPosition / fidelity - halfLevelLength;
        }

        public float ScoreUnitForHealing(int targetEntity, int sourceEntity)
        {
            // Fraction of health missing: a unit at 30 of 100 health scores 0.7, and a unit at
            // full health scores 0.
            return 1.0f - (float)lookup.Health[targetEntity] / (float)lookup.Stats[targetEntity].Health;
        }

        /// <summary>
        /// Priority multiplier for a target. Glaive1 and Kid1 start at 2, an aura doubles the
        /// value, and splash multiplies it by 1 + range/3, so a Kid1 with an aura and splash range
        /// 3 scores 2 × 2 × 2 = 8.
        /// </summary>
        public float MeasureHatred(int targetEntity)
        {
            float points = 1.0f;
            switch(lookup.Stats[targetEntity].Id)
            {
                case "Glaive1":
                case "Kid1":
                    points = 2.0f;
                    break;
                default:
                    break;
            }

            if(lookup.Stats[targetEntity].Aura != AuraTypes.None)
            {
                points *= 2;
            }

            if(lookup.Stats[targetEntity].Splash)
            {
                points *= 1.0f + lookup.Stats[targetEntity].SplashRange / 3f;
            }

            return points;
        }

        public float ScoreUnitForDamage(int targetEntity, int sourceEntity)
        {
            // Share of the target's current health this spell's power removes, capped at 1, times
            // hatred, times a position factor clamped to 0.7–1.3. The factor is 1 at the centre
            // and grows toward the right edge, so power 50 against 100 health with hatred 2 at the
            // centre gives 1.0.
            return Math.Min((float)lookup.EffectStats[sourceEntity].Power / (float)lookup.Health[targetEntity], 1.0f) * MeasureHatred(targetEntity) * Math.Min(1.3f, Math.Max(0.7f, (lookup.Position[targetEntity] + halfLevelLength) / halfLevelLength));
        }

        public float ScoreStaticUnitForDamage(int targetEntity, int sourceEntity)
        {
            // Units carrying a Moving component score nothing, so this variant only rewards
            // targets that stand still.
            if (lookup.Manager.EntityHas(targetEntity, lookup.Moving.Id))
                return 0;
            return Math.Min((float)lookup.EffectStats[sourceEntity].Power / (float)lookup.Health[targetEntity], 1.0f) * MeasureHatred(targetEntity) * Math.Min(1.3f, Math.Max(0.7f, (lookup.Position[targetEntity] + halfLevelLength) / halfLevelLength));
        }

        public float ScoreUnitForBuff(int targetEntity, int sourceEntity)
        {
            return 0.4f;
        }

        public float ScoreUnitForDebuff(int targetEntity, int sourceEntity)
        {
            return 0.4f;
        }

        public float ScoreOne(int targetEntity, int sourceEntity)
        {
            return 1.0f;
        }

        public float ScoreHurricane(int targetEntity, int sourceEntity)
        {
            // Unclamped position ratio: 0 at the left edge, 1 at the centre and 2 at the right
            // edge.
            return (lookup.Position[targetEntity] + halfLevelLength) / halfLevelLength;
        }


    }
}
