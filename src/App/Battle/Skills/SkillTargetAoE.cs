/*
 * Skill target selectors: each class overrides Execute to read the caster (context.Source) and its
 * components from context.Lookup. It then writes its choice into the shared SkillContext, either
 * as a single id in EffectTarget or Target, or as an id list in EffectTargets. The area selectors
 * query TargetMemory around the caster's position. The two random area classes first run the base
 * area query and then narrow its list with their own BattleRandom. Several selectors derive their
 * reach from the caster's Range stat plus a per-instance extra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillTargetAoE: BaseTarget
    {
        /// <summary>
        /// Base search radius in world units; when AddSourceRange is set the caster's Range stat is
        /// added on top, so Range 2 with a stat of 3 searches a radius of 5.
        /// </summary>
        public float Range;
        /// <summary>
        /// Maps the caster's team to the side passed to GetAllTargetsFor; the two stock selectors
        /// below are the usual values.
        /// </summary>
        public Func<CombatSide, CombatSide> SideSelector;
        public FilterCondition Filter;
        public bool IgnoreSource;
        public bool AddSourceRange;

        /// <summary>
        /// Passes the other side: (value + 1) % 2 turns 0 into 1 and 1 into 0, whereas
        /// EnemySelector passes the caster's own team unchanged.
        /// </summary>
        public static Func<CombatSide, CombatSide> FriendlySelector = x => (CombatSide) (((int) x + 1) % 2);
        public static Func<CombatSide, CombatSide> EnemySelector = x => x;

        public override void Execute(SkillContext context)
        {
            var rangeInWorldUnit = Range;

            if (AddSourceRange)
            {
                rangeInWorldUnit += context.Lookup.Stats[context.Source].Range;
            }

            // Clears any single target so consumers see only the list this selector produces;
            // subclasses may set it again after calling this method.
            context.EffectTarget = -1;

            context.EffectTargets = TargetMemory.GetAllTargetsFor(
                SideSelector(context.Lookup.Team[context.Source]),
                context.Lookup.Position[context.Source],
                rangeInWorldUnit, Filter);

            // Drops the caster's own id from the result if present; List.Remove removes only the
            // first match and does nothing when the id is absent.
            if (IgnoreSource)
            {
                context.EffectTargets.Remove(context.Source);
            }
        }
    }

    public class SkillTargetEnemyPlayer : BaseTarget
    {
        public override void Execute(SkillContext context)
        {
            // A Player-team caster gets the logic's EnemyId, and any other team gets PlayerId.
            context.EffectTarget =
                context.Lookup.Team[context.Source] == CombatSide.Player
                    ? context.Lookup.Logic.EnemyId
                    : context.Lookup.Logic.PlayerId;
        }
    }

    public class SkillTargetEntityTarget: BaseTarget
    {
        public override void Execute(SkillContext context)
        {  
            // Reuses whatever target the caster currently holds in its Target component.
            context.EffectTarget = context.Lookup.Target[context.Source];
        }
    }

    public class SkillTargetFurthest: BaseTarget
    {
        public FilterCondition CustomFilter;
        public float ExtraRange;

        public override void Execute(SkillContext context)
        {
            // Sets the caster-level Target slot; reach is the Range stat plus ExtraRange, e.g. 4 +
            // 1.5 searches 5.5, narrowed by CustomFilter.
            context.Target = TargetMemory.GetFarthestTargetInRangeFor(
                context.Lookup.Team[context.Source],
                context.Lookup.Position[context.Source],
                context.Lookup.Stats[context.Source].Range + ExtraRange,
                CustomFilter
            );
        }
    }

    /// <summary>
    /// Picks one random target from the base area query, then, if EffectRange is positive,
    /// re-centres a second query of radius EffectRange on that target's position, using the same
    /// SideSelector and Filter.
    /// </summary>
    public class SkillTargetLocalizedRandomAoE : SkillTargetAoE
    {
        public float EffectRange;
        public BattleRandom Rng;
        
        public override void Execute(SkillContext context)
        {
            base.Execute(context);
            // With an empty base list nothing more happens and EffectTarget stays -1 from the base
            // call.
            if (context.EffectTargets.Count > 0)
            {
                int rndIndex = Rng.Next(context.EffectTargets.Count);
                int effectTarget = context.EffectTargets[rndIndex];
                if (EffectRange > 0)
                {
                    var effectTargets = TargetMemory.GetAllTargetsFor(
                        SideSelector(context.Lookup.Team[context.Source]),
                        context.Lookup.Position[effectTarget],
                        EffectRange, Filter);
                    // Exactly one hit becomes a single EffectTarget while EffectTargets keeps the
                    // base list; zero or several hits replace EffectTargets, so an empty cluster
                    // leaves an empty list.
                    if (effectTargets.Count == 1)
                    {
                        context.EffectTarget = effectTargets[0];
                    }
                    else
                    {
                        context.EffectTargets = effectTargets;
                    }
                }
                else
                {
                    // Without a splash radius the random pick becomes the single target, while
                    // EffectTargets still holds the full base list.
                    context.EffectTarget = effectTarget;
                }
                
            }
        }
    }

    public class SkillTargetNearest: BaseTarget
    {
        public override void Execute(SkillContext context)
        {
            context.EffectTarget = TargetMemory.NearestTargetFor(
                context.Lookup.Team[context.Source],
                context.Lookup.Position[context.Source],
                true);
        }

    }

    public class SkillTargetNormal: BaseTarget
    {

        public override void Execute(SkillContext context)
        {
            // Copies the caster-chosen Target into EffectTarget unchanged, whatever value it
            // holds, -1 included.
            context.EffectTarget = context.Target;
        }
    }

    /// <summary>
    /// Keeps RandomCount random entries out of the base area list.
    /// </summary>
    public class SkillTargetRandomAoE : SkillTargetAoE
    {
        public int RandomCount;
        public BattleRandom Rng;
        public override void Execute(SkillContext context)
        {
            base.Execute(context);
            // Partial shuffle: only the first RandomCount slots are filled, each swapped with a
            // random slot from i onward, so those slots hold a random pick without repeats; with 5
            // targets and RandomCount 2 only slots 0 and 1 are drawn. When RandomCount is at least
            // the list size, the list keeps its query order.
            if (RandomCount < context.EffectTargets.Count)
            {
                // Fisher-Yates shuffle
                for (int i = 0; i < RandomCount; i++)
                {
                    int j = Rng.Next(i, context.EffectTargets.Count);
                    if (j != i)
                    {
                        int tmp = context.EffectTargets[i];
                        context.EffectTargets[i] = context.EffectTargets[j];
                        context.EffectTargets[j] = tmp;
                    }
                }
            }
            // A count of 1 yields a single EffectTarget (or -1 for an empty list) and leaves
            // EffectTargets as the whole shuffled list. Any other count trims the list, so 0 gives
            // an empty list and a count above the size keeps every entry.
            if (RandomCount == 1)
            {
                context.EffectTarget = context.EffectTargets.Count > 0 ? context.EffectTargets[0] : -1;
            }
            else
            {
                context.EffectTargets = context.EffectTargets.Take(RandomCount).ToList();
            }
        }
    }

    public class SkillTargetSelf : BaseTarget
    {
        public SkillTargetSelf()
        {
        }
        public override void Execute(SkillContext context)
        {
            context.EffectTarget = context.Source;
        }
    }

    public class TargetEnemyPlayer : BaseTarget
    {
        public override void Execute(SkillContext context)
        {
            // Same choice as SkillTargetEnemyPlayer, but written to Target instead of
            // EffectTarget.
            context.Target = context.Lookup.Team[context.Source] == CombatSide.Player ? context.Lookup.Logic.EnemyId : context.Lookup.Logic.PlayerId;
        }
    }

    public class TargetNextInRange: BaseTarget
    {
        public float Range;

        public override void Execute(SkillContext context)
        {
            // Probe point shifted by 0.01, positive for a Player caster and negative for any other
            // side, so the nearest-target search starts just off the caster's own position.
            float targetPosition = context.Lookup.Position[context.Source] + (context.Lookup.Team[context.Source] == CombatSide.Player  ? .01f : -0.01f);
            int nextTarget = TargetMemory.NearestTargetFor(
                context.Lookup.Team[context.Source], 
                targetPosition,
                true
            );
            // The distance test uses the caster's real position, not the probe, against its Range
            // stat: a caster at 10 with Range 3 accepts a hit at 12.5 (distance 2.5) and rejects
            // one at 13.5. No hit, or one too far away, sets Target to -1.
            if (nextTarget != -1 && Math.Abs(context.Lookup.Position[context.Source] - context.Lookup.Position[nextTarget]) <= context.Lookup.Stats[context.Source].Range)
            {
                context.Target = nextTarget;
            }
            else
            {
                context.Target = -1;
            }
        }
    }

    public class TargetRandomInRange : BaseTarget
    {
        public FilterCondition CustomFilter;
        public BattleRandom Rng;
        public float BonusRange;
        public bool FrontOnly;
        
        public override void Execute(SkillContext context)
		{
			
			// Reach is the caster's Range stat plus BonusRange.
			float range = context.Lookup.Stats[context.Source].Range + BonusRange;
			float startPos = context.Lookup.Position[context.Source];
			CombatSide side = context.Lookup.Team[context.Source];
	        List<int> targets;
            if (!FrontOnly)
            {
                targets = TargetMemory.GetAllTargetsFor(
					side,
					startPos, 
					range, 
	                CustomFilter
	            );
			}
			else
			{
				// FrontOnly swaps the radius search for a one-sided interval: a Player caster at
				// 10 with reach 4 searches [10, 14], and a caster on any other side searches [6,
				// 10].
				float back = startPos;
				float front = back;
				
				if (side == CombatSide.Player)
				{
					front += range;
				}
				else
				{
					back -= range;
				}
				
				targets = TargetMemory.GetAllTargets(
					side,
					back, 
					front, 
	                CustomFilter
	            );
			}
	
	        // With no candidates Target is left as it was rather than reset.
	        if (targets.Count > 0)
	        {
	            context.Target = targets[Rng.Next(targets.Count)];
	        }
        }
    }

}
