using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Processors;

namespace App.Battle.Skills
{
    /// <summary>
    /// Builds the triggers SkillFactory gives each perk, out of the skill blocks (conditions,
    /// targets and actions). Times come in seconds and are kept in ms; ratios scale the source's
    /// attack unless said otherwise.
    /// </summary>
    public class SkillComponentFactory
    {
        readonly ComponentLookup lookup;
        readonly HitCalculator hitCalculator;
        readonly ITargetMemory targetMemory;
        readonly IEntityFactory entityFactory;
        readonly BattleRandom rng;

        public SkillComponentFactory(ComponentLookup lookup, HitCalculator hitCalculator, ITargetMemory targetMemory, IEntityFactory entityFactory, BattleRandom rng)
        {
            this.lookup = lookup;
            this.hitCalculator = hitCalculator;
            this.targetMemory = targetMemory;
            this.entityFactory = entityFactory;
            this.rng = rng;
        }

        // Damage dealt: the attacker's skills raise it, the target's (Source false) lower it.

        public SkillTrigger CreateTraitKiller(int traitMask, float ratio)
        {
            return Trigger(new ConditionTraitMatch { TraitMask = traitMask }, ScaleValue(ratio));
        }

        public SkillTrigger CreateStatusKiller(long statusId, float ratio)
        {
            return Trigger(new ConditionStatusMatch { StatusId = statusId }, ScaleValue(ratio));
        }

        public SkillTrigger CrateReductionFromRanged(float ratio)
        {
            var fromRanged = new ConditionOr
            {
                Cond1 = Src(new ConditionIsProjectile()),
                Cond2 = Src(new ConditionUseFilter { Filter = new FilterIsRangedUnit() }),
            };
            return TargetTrigger(fromRanged, ScaleValue(ratio));
        }

        public SkillTrigger CreateRevengeEffect(float ratio)
        {
            return TargetTrigger(Src(new ConditionIsUnit()),
                new SkillTargetSelf(),
                new SkillActionDamage(hitCalculator.DamageApplicator, c => (int)(c.Value * ratio), true));
        }

        public SkillTrigger CreateLifeLeech(float ratio)
        {
            return Trigger(Src(new ConditionIsUnit()),
                new SkillTargetSelf(),
                new SkillActionHeal { Applicator = hitCalculator.HealApplicator, ValueGetter = c => (int)(c.Value * ratio) });
        }

        public SkillTrigger CreateKnockbackOnAttack(float distance)
        {
            return Trigger(new ConditionIsUnit(), new SkillTargetNormal(), new SkillKnockback(distance));
        }

        /// <summary>
        /// A stealthed attacker deals ratio times the damage and leaves stealth.
        /// </summary>
        public SkillTrigger RemoveStealth(float ratio)
        {
            return Trigger(Src(new ConditionStatusMatch { StatusId = lookup.StatusStealth.Id }),
                ScaleValue(ratio),
                new SkillTargetSelf(),
                new SkillRemoveStatus { Status = UnitStatuses.Stealth });
        }

        // Hits.

        public SkillTrigger CreateStatusEffectOnAttack(UnitStatuses status, float chance, float duration)
        {
            return Trigger(new ConditionRandomChance { Rng = rng, Chance = chance },
                new SkillTargetNormal(),
                new SkillApplyStatus(Ms(duration), status));
        }

        /// <summary>
        /// The hit becomes an explosion on the enemies around the attacker.
        /// </summary>
        public SkillTrigger CreateAoEBombOnAttack(float range, float ratio)
        {
            return Trigger(new ConditionAlways(), Area(range, false), Damage(ratio), new SkillInterrupt());
        }

        /// <summary>
        /// A projectile flies on to another enemy near the one it hit, count times at most.
        /// </summary>
        public SkillTrigger CreateBouncingProjectile(int count, float range)
        {
            var bounces = new ConditionAnd
            {
                Cond1 = Src(new ConditionIsProjectile()),
                Cond2 = new ConditionNot { Cond = Src(new ConditionCounter { Limit = count + 1, StayEnabled = true }) },
            };
            return Trigger(bounces,
                new SkillTargetRandomAoE { TargetMemory = targetMemory, Range = range, SideSelector = SkillTargetAoE.EnemySelector, Filter = new FilterUnitOnly(), RandomCount = 1, Rng = rng },
                new SkillIf
                {
                    Condition = new ConditionSkillTargetExists(),
                    True = new List<BaseAction> { new SkillActionCopyValue { ValueGetter = Tools.SelectEffectTargetEntity, ValueSetter = (c, v) => c.Target = v }, new SkillBounceShot() },
                });
        }

        /// <summary>
        /// Each hit speeds attacks up by step, maxSteps times; CreateFrenzyReset takes it back.
        /// </summary>
        public SkillTrigger CreateFrenzyStep(int maxSteps, float step)
        {
            return Trigger(new ConditionNot { Cond = Src(new ConditionCounter { Limit = maxSteps + 1, StayEnabled = true }) },
                new SkillTargetSelf(),
                new SkillAddAttackSpeed { ValueFGetter = c => step });
        }

        public SkillTrigger CreateFrenzyReset(float step)
        {
            return Trigger(Src(new ConditionIfCounter { Value = 0, Operator = NumericOperators.Greater }),
                new SkillTargetSelf(),
                new SkillRemoveAttackSpeed { ValueFGetter = c => step * Tools.GetSkillCounterValue(c, Tools.SelectSourceEntity) },
                new SkillCounterReset());
        }

        /// <summary>
        /// The first hit after a charge deals ratio times the attack more and knocks back.
        /// </summary>
        public SkillTrigger CreateChargeStrike(float ratio, float knockback)
        {
            return Trigger(Src(new ConditionStatusMatch { StatusId = lookup.StatusHaste.Id }),
                new SkillTargetNormal(),
                Damage(ratio),
                new SkillKnockback(knockback),
                new SkillTargetSelf(),
                new SkillRemoveStatus { Status = UnitStatuses.Haste });
        }

        // Attacks and targets.

        public SkillTrigger CreateInterrupt()
        {
            return Trigger(new ConditionAlways(), new SkillInterrupt());
        }

        public SkillTrigger CreateSniperTargetting()
        {
            return Trigger(new ConditionAlways(), new SkillTargetFurthest { TargetMemory = targetMemory });
        }

        public SkillTrigger CreateRandomTargetting(bool frontOnly, float bonusRange)
        {
            return Trigger(new ConditionAlways(),
                new TargetRandomInRange { TargetMemory = targetMemory, Rng = rng, BonusRange = bonusRange, FrontOnly = frontOnly });
        }

        /// <summary>
        /// After each shots attacks the unit reloads for reloadTime seconds.
        /// </summary>
        public SkillTrigger CreateReloadPeriod(int shots, float reloadTime)
        {
            return Trigger(Src(new ConditionCounter { Limit = shots, Repeat = true }),
                new SkillActionCopyValue { ValueGetter = c => Ms(reloadTime), ValueSetter = (c, v) => c.Lookup.Cooldown.AddOrUpdateCooldown(c.Source, v) });
        }

        /// <summary>
        /// Every count attacks arms the skill of the same slot that waits for the trigger.
        /// </summary>
        public SkillTrigger CreateOnAttackCount(int count)
        {
            return Trigger(Src(new ConditionCounter { Limit = count, Repeat = true }), new SkillScheduleTrigger());
        }

        /// <summary>
        /// While stealthed the unit walks past all but ranged units and characters.
        /// </summary>
        public SkillTrigger CreateAssassinStealth()
        {
            var passes = new ConditionAnd
            {
                Cond1 = Src(new ConditionStatusMatch { StatusId = lookup.StatusStealth.Id }),
                Cond2 = new ConditionNot { Cond = new ConditionOr { Cond1 = new ConditionUseFilter { Filter = new FilterIsRangedUnit() }, Cond2 = new ConditionIsCharacter() } },
            };
            return Trigger(passes, new SkillInterrupt());
        }

        // Thinking: once per unit, or at a distance from the nearest enemy.

        public SkillTrigger AddStatusOnce(UnitStatuses status, float duration, float power)
        {
            return Trigger(Once(), new SkillTargetSelf(), new SkillApplyStatus(Ms(duration), status, power));
        }

        public SkillTrigger CreateAura(AuraTypes auraType, float range, float power)
        {
            return Trigger(Once(), new SkillAddAura(auraType, range, power));
        }

        public SkillTrigger CreateStatusAura(UnitStatuses status, float range, float power)
        {
            return Trigger(Once(), new SkillAddAura(AuraTypes.StatusAura, range, power, status));
        }

        /// <summary>
        /// Enemy units within the unit's range are pushed back by distance as it walks on.
        /// </summary>
        public SkillTrigger CreateMovingFront(float distance)
        {
            return Trigger(new ConditionAlways(),
                new SkillTargetAoE { TargetMemory = targetMemory, AddSourceRange = true, SideSelector = SkillTargetAoE.EnemySelector, Filter = new FilterUnitOnly() },
                new SkillKnockback(distance));
        }

        /// <summary>
        /// Once an enemy is within range more than the unit's reach, it jumps distance past it.
        /// </summary>
        public SkillTrigger CreateJumpOver(float range, float distance)
        {
            var actions = JumpPastNearest(distance);
            return Trigger(WhenEnemyWithin(range, Once()), actions.ToArray());
        }

        /// <summary>
        /// At first contact the mole digs past the nearest enemy and comes up distance behind it,
        /// hurting (ratio) and dazing (seconds) the enemies there when those are above zero.
        /// </summary>
        public SkillTrigger CreateMolerider(float distance, float ratio, float dazeDuration)
        {
            var actions = JumpPastNearest(distance);
            if (ratio > 0 || dazeDuration > 0)
                actions.Add(Area(distance, false));
            if (ratio > 0)
                actions.Add(Damage(ratio));
            if (dazeDuration > 0)
                actions.Add(new SkillApplyStatus(Ms(dazeDuration), UnitStatuses.Dazed));
            return Trigger(WhenEnemyWithin(0f, Once()), actions.ToArray());
        }

        /// <summary>
        /// The first time an enemy is within range more than its reach, the unit speeds up
        /// (Haste) until its charge strike.
        /// </summary>
        public SkillTrigger CreateCharge(float range)
        {
            return Trigger(WhenEnemyWithin(range, Once()),
                new SkillTargetSelf(),
                new SkillApplyStatus(Ms(1000f), UnitStatuses.Haste));
        }

        /// <summary>
        /// Fires when CreateOnAttackCount armed the slot.
        /// </summary>
        public SkillTrigger CreateLargeAoE(float range, float ratio, string effectName)
        {
            return Trigger(Armed(), Area(range, false), Cast(effectName), Damage(ratio), new SkillClearSchedule());
        }

        public SkillTrigger CreateChillWave(float range, float duration)
        {
            return Trigger(Armed(), Area(range, false), new SkillApplyStatus(Ms(duration), UnitStatuses.Slow), new SkillClearSchedule());
        }

        // Auras' pulses.

        public SkillTrigger CreateHealAura(float range, float ratio)
        {
            return Trigger(new ConditionAlways(), Area(range, true), Heal(ratio));
        }

        public SkillTrigger CreateDamageAura(float range, float ratio)
        {
            return Trigger(new ConditionAlways(), Area(range, false), Damage(ratio));
        }

        // Stunned and dying.

        public SkillTrigger CreateHalfHealthBerserk()
        {
            return Trigger(new ConditionAlways(), new SkillTargetSelf(), new SkillApplyStatus(Ms(1000f), UnitStatuses.Berserk));
        }

        /// <summary>
        /// The first death is undone: the unit lives on with healthRatio of its health.
        /// </summary>
        public SkillTrigger CreateSelfRess(float healthRatio)
        {
            return Trigger(Once(),
                new SkillActionCopyValue { ValueGetter = c => (int)(c.Lookup.Stats[c.Source].Health * healthRatio), ValueSetter = Tools.SetValue },
                new SkillInterrupt());
        }

        /// <summary>
        /// The blast skips the skills of those it hits, so two dying bombers do not set each other
        /// off without end.
        /// </summary>
        public SkillTrigger CreateBombOnDeath(float range, float ratio, string effectName)
        {
            return Trigger(new ConditionAlways(), Area(range, false), Cast(effectName),
                new SkillActionDamage(hitCalculator.DamageApplicator, c => (int)(c.Lookup.Stats[c.Source].Attack * ratio), true));
        }

        public SkillTrigger CreateAoEStatusOnDeath(float range, UnitStatuses status, float duration, float power)
        {
            return Trigger(new ConditionAlways(), Area(range, false), new SkillApplyStatus(Ms(duration), status, power));
        }

        public SkillTrigger CreateAoEKnockbackOnDeath(float range, float distance)
        {
            return Trigger(new ConditionAlways(), Area(range, false), new SkillKnockback(distance));
        }

        /// <summary>
        /// The dying unit's side loses amount of energy.
        /// </summary>
        public SkillTrigger CreateEnergyBackfire(int amount)
        {
            return Trigger(new ConditionAlways(), new SkillTargetSelf(), new SkillEnergyChange(-amount));
        }

        public SkillTrigger RunUnitSpell()
        {
            return Trigger(new ConditionAlways(), new SkillTargetNormal(), new SkillRunEffect { Factory = entityFactory, UseSourceEffect = true });
        }

        // Timed abilities, three triggers of one slot: scheduling (Undecided to Waiting at a random
        // time), targeting (at that time; once targets are found the slot turns Triggering after
        // the attack timing, and targeting runs again then) and the effect (Triggering and time:
        // it acts on the targets found and sets the slot back to Undecided).

        public SkillTrigger CreateTimedAbilityScheduling(float minTime, float maxTime)
        {
            return Trigger(Src(new ConditionTimedUndecided()), new SkillScheduleReady { MinTime = Ms(minTime), MaxTime = Ms(maxTime), Rng = rng });
        }

        public SkillTrigger CreateRangedTimedAbilityTriggering(float range, bool friendly, bool ignoreSelf, FilterCondition filter)
        {
            return Targeting(null, new SkillTargetAoE { TargetMemory = targetMemory, Range = range, SideSelector = Side(friendly), IgnoreSource = ignoreSelf, Filter = filter });
        }

        public SkillTrigger CreateSelfTimedAbilityTriggering(FilterCondition filter)
        {
            return Targeting(filter == null ? null : Src(new ConditionUseFilter { Filter = filter }), new SkillTargetSelf());
        }

        public SkillTrigger CreateAvailableSoulTrigger()
        {
            return Targeting(Src(new ConditionFriendlyDeadSoulAvailable()), new SkillTargetSelf());
        }

        public SkillTrigger CreateOneTimeTimedTrigger()
        {
            return Targeting(Once(), new SkillTargetSelf());
        }

        public SkillTrigger CreateTimedExecuteSelection(float healthLevel, float range)
        {
            return Targeting(null, new SkillTargetAoE { TargetMemory = targetMemory, Range = range, SideSelector = SkillTargetAoE.EnemySelector, Filter = new FilterAnd(new FilterUnitOnly(), new FilterUnitHealth(healthLevel)) });
        }

        public SkillTrigger CreateTimedExecute()
        {
            return Effect(new SkillActionDamage(hitCalculator.DamageApplicator, c => int.MaxValue));
        }

        public SkillTrigger CreateTimedSelfStatusEffect(UnitStatuses status, float duration)
        {
            return Effect(new SkillTargetSelf(), new SkillApplyStatus(Ms(duration), status));
        }

        public SkillTrigger CreateTimedStatusEffect(float range, bool friendly, bool ignoreSelf, UnitStatuses status, float duration, string effectName)
        {
            return Effect(RandomOne(range, friendly, ignoreSelf, null), Cast(effectName), new SkillApplyStatus(Ms(duration), status));
        }

        public SkillTrigger CreateAoETimedStatusEffect(float range, bool friendly, bool ignoreSelf, UnitStatuses status, float duration, float effectSplashRange)
        {
            return Effect(
                new SkillTargetLocalizedRandomAoE { TargetMemory = targetMemory, Range = range, SideSelector = Side(friendly), IgnoreSource = ignoreSelf, EffectRange = effectSplashRange, Rng = rng },
                new SkillApplyStatus(Ms(duration), status));
        }

        public SkillTrigger CreateTimedRandomHealEffect(int count, float range, float ratio)
        {
            return Effect(
                new SkillTargetRandomAoE { TargetMemory = targetMemory, Range = range, SideSelector = SkillTargetAoE.FriendlySelector, Filter = new FilterConditionWounded(), RandomCount = count, Rng = rng },
                Heal(ratio));
        }

        public SkillTrigger CreateTimedAngelaWhack(UnitStatuses status, float duration, float range, float ratio, float knockback)
        {
            return Effect(RandomOne(range, false, true, new FilterUnitOnly()), Damage(ratio), new SkillKnockback(knockback), new SkillApplyStatus(Ms(duration), status));
        }

        public SkillTrigger CreatePolymorphCasting(float range, float duration, float power)
        {
            return Effect(RandomOne(range, false, true, new FilterUnitOnly()), new SkillApplyStatus(Ms(duration), UnitStatuses.Chicken, power));
        }

        /// <summary>
        /// Throws a friendly mobile unit within range distance forward.
        /// </summary>
        public SkillTrigger CreateTimedCatapult(float range, float distance)
        {
            return Effect(RandomOne(range, true, true, new FilterConditionMobile()), new SkillIf
            {
                Condition = new ConditionSkillTargetExists(),
                True = new List<BaseAction> { new SkillMoveSkillTargets { ValueFGetter = c => Tools.GetCustomRangePointF(c, Tools.SelectEffectTargetEntity, distance) }, new SkillUpdateVisualPos() },
            });
        }

        public SkillTrigger CreateRessurrection(float healthRatio, int count)
        {
            return Effect(new SkillClearTargets(),
                new SkillRessurectUnit { Amount = count, Factory = entityFactory },
                new SkillForEachAsTarget
                {
                    Sub = new List<BaseAction> { new SkillActionCopyValue { ValueGetter = c => (int)(c.Lookup.Stats[c.Target].Health * healthRatio), ValueSetter = (c, v) => c.Lookup.Health[c.Target] = v } },
                });
        }

        public SkillTrigger CreateTimedEnergyPump(int amount)
        {
            return Effect(new SkillEnergyChange(amount));
        }

        /// <summary>
        /// A potion thrown near a random unit within range: friendly, it heals (ratio) and hastes;
        /// hostile, it hurts and slows; the status lasts duration with the given power and reaches
        /// the units within splashRange.
        /// </summary>
        public SkillTrigger CreateAlchemist(bool friendly, float range, float ratio, float duration, float power, float splashRange)
        {
            return Effect(
                new SkillTargetLocalizedRandomAoE { TargetMemory = targetMemory, Range = range, SideSelector = Side(friendly), EffectRange = splashRange, Rng = rng },
                friendly ? Heal(ratio) : Damage(ratio),
                new SkillApplyStatus(Ms(duration), friendly ? UnitStatuses.Haste : UnitStatuses.Slow, power));
        }

        SkillTrigger Targeting(BaseCondition extra, BaseAction targeting)
        {
            BaseCondition found = new ConditionSkillTargetExists();
            if (extra != null)
                found = new ConditionAnd { Cond1 = extra, Cond2 = found };
            var time = new ConditionAnd
            {
                Cond1 = Src(new ConditionTimedIsTime()),
                Cond2 = new ConditionOr { Cond1 = Src(new ConditionTimedWaiting()), Cond2 = Src(new ConditionTimedTriggering()) },
            };
            return Trigger(time, targeting, new SkillIf
            {
                Condition = new ConditionAnd { Cond1 = Src(new ConditionTimedWaiting()), Cond2 = found },
                True = new List<BaseAction> { new SkillScheduleTrigger(), new SkillPlayAttackAnimation(), new SkillInterrupt() },
            });
        }

        SkillTrigger Effect(params BaseAction[] actions)
        {
            return Trigger(Armed(),
                new SkillIf { Condition = new ConditionSkillTargetExists(), True = new List<BaseAction>(actions) },
                new SkillClearSchedule());
        }

        List<BaseAction> JumpPastNearest(float distance)
        {
            return new List<BaseAction>
            {
                new SkillTargetNearest { TargetMemory = targetMemory },
                new SkillActionCopyFloatValue { ValueFGetter = c => c.Lookup.Position[c.EffectTarget] + (c.Lookup.Team[c.Source] == CombatSide.Player ? distance : -distance), ValueFSetter = Tools.SetFloatValue },
                new SkillTargetSelf(),
                new SkillMoveSkillTargets { ValueFGetter = Tools.GetFloatValue },
                new SkillUpdateVisualPos(),
            };
        }

        BaseCondition WhenEnemyWithin(float extraRange, BaseCondition then)
        {
            return new ConditionAnd { Cond1 = new ConditionTargetInRange { Any = true, ExtraRange = extraRange, TargetMemory = targetMemory }, Cond2 = then };
        }

        BaseCondition Armed()
        {
            return new ConditionAnd { Cond1 = Src(new ConditionTimedTriggering()), Cond2 = Src(new ConditionTimedIsTime()) };
        }

        static BaseCondition Once()
        {
            return Src(new ConditionCounter { Limit = 1 });
        }

        static T Src<T>(T condition) where T : BaseCondition
        {
            condition.SelectEntity = Tools.SelectSourceEntity;
            return condition;
        }

        BaseAction Area(float range, bool friendly)
        {
            return new SkillTargetAoE { TargetMemory = targetMemory, Range = range, SideSelector = Side(friendly), IgnoreSource = true };
        }

        BaseAction RandomOne(float range, bool friendly, bool ignoreSelf, FilterCondition filter)
        {
            return new SkillTargetRandomAoE { TargetMemory = targetMemory, Range = range, SideSelector = Side(friendly), IgnoreSource = ignoreSelf, Filter = filter, RandomCount = 1, Rng = rng };
        }

        BaseAction Damage(float ratio)
        {
            return new SkillActionDamage(hitCalculator.DamageApplicator, c => (int)(c.Lookup.Stats[c.Source].Attack * ratio));
        }

        BaseAction Heal(float ratio)
        {
            return new SkillActionHeal { Applicator = hitCalculator.HealApplicator, ValueGetter = c => (int)(c.Lookup.Stats[c.Source].Attack * ratio) };
        }

        BaseAction Cast(string effectName)
        {
            return new SkillPlayCastEffect(effectName, lookup.EffectForwarder);
        }

        static BaseAction ScaleValue(float ratio)
        {
            return new SkillActionScaleValue { Ratio = ratio, ValueGetter = Tools.GetValue, ValueSetter = Tools.SetValue };
        }

        static System.Func<CombatSide, CombatSide> Side(bool friendly)
        {
            return friendly ? SkillTargetAoE.FriendlySelector : SkillTargetAoE.EnemySelector;
        }

        static int Ms(float seconds)
        {
            return (int)(seconds * 1000);
        }

        static SkillTrigger Trigger(BaseCondition condition, params BaseAction[] effects)
        {
            return new SkillTrigger { Source = true, Condition = condition, Effects = new List<BaseAction>(effects) };
        }

        /// <summary>
        /// For the damaged unit's own skills on OnApplyingDamage, where the attacker is the Source.
        /// </summary>
        static SkillTrigger TargetTrigger(BaseCondition condition, params BaseAction[] effects)
        {
            var trigger = Trigger(condition, effects);
            trigger.Source = false;
            return trigger;
        }
    }
}
