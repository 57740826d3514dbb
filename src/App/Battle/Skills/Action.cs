/*
 * Defines skill actions as small command objects that all share Execute(SkillContext). Int and
 * float variants read their input through getter delegates and write through setter delegates.
 * Most target-based actions act on EffectTarget when it is not -1, and otherwise on every entry in
 * EffectTargets. The rest act on the skill's Source.
 */
namespace App.Battle.Skills
{
    using App.Battle.Components;
    using App.Battle.Processors;
    using Lib.ECS;
    using System;

    public abstract class BaseAction
    {
        /// <summary>Do calculations.</summary>
        public abstract void Execute(SkillContext context);
    }

    /// <summary>
    /// Getter and setter are public fields, so any action that calls them needs them assigned
    /// before Execute.
    /// </summary>
    public abstract class BaseIntAction : BaseAction
    {
        public Func<SkillContext, int> ValueGetter;
        public Action<SkillContext, int> ValueSetter;
    }

    public abstract class BaseFloatAction : BaseAction
    {
        public Func<SkillContext, float> ValueFGetter;
        public Action<SkillContext, float> ValueFSetter;
    }

    public class SkillActionCopyFloatValue : BaseFloatAction
    {
        public override void Execute(SkillContext context)
        {
            ValueFSetter(context, ValueFGetter(context));
        }
    }

    public class SkillActionCopyValue : BaseIntAction
    {
        public override void Execute(SkillContext context)
        {
            ValueSetter(context, ValueGetter(context));
        }
    }

    /// <summary>
    /// The damage value is computed once per Execute and applied as it is to every target, with no
    /// source entity.
    /// </summary>
    public class SkillActionDamage : BaseIntAction
    {
        private readonly DamageApplicator applicator;
        private readonly bool ignoreSkills;

        public SkillActionDamage(DamageApplicator applicator, Func<SkillContext, int> valueGetter, bool ignoreSkills = false)
            : base()
        {
            this.applicator = applicator;
            ValueGetter = valueGetter;
            this.ignoreSkills = ignoreSkills;
        }

        public override void Execute(SkillContext context)
        {
            var damageFormula = ValueGetter(context);

            if (context.EffectTarget != -1)
            {
                applicator.ReduceHealth(context.RunContext, -1, context.EffectTarget, damageFormula, ignoreSkills);
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    applicator.ReduceHealth(context.RunContext, -1, context.EffectTargets[i], damageFormula, ignoreSkills);
                }
            }
        }
    }



    /// <summary>
    /// Applicator is a public field and must be assigned before Execute. The healed amount is read
    /// once and used for every target.
    /// </summary>
    public class SkillActionHeal : BaseIntAction
    {
        public HealApplicator Applicator;

        public override void Execute(SkillContext context)
        {
            int value = ValueGetter(context);
            if (context.EffectTarget != -1)
            {
                Applicator.Heal(context.EffectTarget, value);
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    Applicator.Heal(context.EffectTargets[i], value);
                }
            }
        }
    }

    public class SkillActionScaleFloatValue : BaseFloatAction
    {
        public float Ratio;

        public override void Execute(SkillContext context)
        {
            ValueFSetter(context, ValueFGetter(context) * Ratio);
        }
    }

    /// <summary>
    /// The scaled value is truncated toward zero. 7 × 1.5 = 10.5 becomes 10, and -10.5 becomes -10.
    /// </summary>
    public class SkillActionScaleValue : BaseIntAction
    {
        public float Ratio;

        public override void Execute(SkillContext context)
        {
            ValueSetter(context, (int)(ValueGetter(context) * Ratio));
        }
    }

    /// <summary>
    /// The period is Scale times the cooldown, plus AttackTiming when CooldownOnly is false,
    /// truncated to an int. With timing 300, cooldown 700 and Scale 0.5, the period is 500, or 350
    /// with CooldownOnly. The Cooldown component then makes RangeCheckProcessor skip the source.
    /// </summary>
    public class SkillAddAttackCooldownToSource : BaseAction
    {
        public float Scale;
        public bool CooldownOnly;

        public SkillAddAttackCooldownToSource(float scale = 1, bool cooldownOnly = true)
        {
            Scale = scale;
            CooldownOnly = cooldownOnly;
        }

        public override void Execute(SkillContext context)
        {
            var period = (int)(Scale*((CooldownOnly? 0 : context.Lookup.Stats[context.Source].AttackTiming) + context.Lookup.Stats[context.Source].AttackCooldown));
            context.Lookup.Cooldown.AddComponent(context.Source, period);
        }
    }

    /// <summary>
    /// The value is read once and added to the attack time factor of each target.
    /// </summary>
    public class SkillAddAttackSpeed : BaseFloatAction
    {
        public override void Execute(SkillContext context)
        {
            var value = ValueFGetter(context);
            if (context.EffectTarget != -1)
            {
                context.Lookup.Time.IncreaseAttackBy(context.EffectTarget, value);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    context.Lookup.Time.IncreaseAttackBy(context.EffectTargets[i], value);
                }
            }
        }
    }

    /// <summary>
    /// The aura is attached to the skill's source, not to the effect targets.
    /// </summary>
    public class SkillAddAura : BaseAction
    {
        private readonly AuraTypes auraType;
        private readonly float range;
        private readonly float power;
        private readonly UnitStatuses status;

        public SkillAddAura(AuraTypes auraType, float range, float power, UnitStatuses status = 0)
        {
            this.auraType = auraType;
            this.range = range;
            this.power = power;
            this.status = status;
        }

        public override void Execute(SkillContext context)
        {
            context.Lookup.Aura.AddAura(context.Source, new AuraComponentList.Info
            {
                AuraType = auraType,
                Range = range,
                Power = power,
                Status = status
            }, context.Manager);
        }
    }

    /// <summary>
    /// Entities with a Character component never receive the status. AddStatus is virtual so
    /// subclasses can change how each target is handled.
    /// </summary>
    public class SkillApplyStatus : BaseAction
    {
        private readonly int duration;
        private readonly UnitStatuses status;
        private readonly float param;

        public SkillApplyStatus(int duration, UnitStatuses status, float param = 0)
        {
            this.duration = duration;
            this.status = status;
            this.param = param;
        }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                AddStatus(context.EffectTarget, context);
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    AddStatus(context.EffectTargets[i], context);
                }
            }
        }

        protected virtual void AddStatus(int entity, SkillContext context)
        {
            if (!context.Manager.EntityHas(entity, context.Lookup.Character.Id))
            {
                context.Lookup.StatusManager.AddStatus(entity, status, duration, context.RunContext.TotalTime, param);
            }
        }
    }

    /// <summary>
    /// Points the source projectile at context.Target's current position and makes that entity its
    /// Target. ProjectileProcessor sees the changed Target after Hit and keeps the projectile
    /// flying.
    /// </summary>
    public class SkillBounceShot : BaseAction
    {
        public override void Execute(SkillContext context)
        {
            context.Lookup.Projectile.UpdateTargetPos(context.Source, context.Lookup.Position[context.Target]);
            context.Lookup.Target[context.Source] = context.Target;
        }
    }

    /// <summary>
    /// Execute has no effect, and the Action trigger is only stored on the object.
    /// </summary>
    public class SkillCastDelay : BaseAction
    {
        public SkillTrigger Action;

        public override void Execute(SkillContext context)
        {
        }
    }

    /// <summary>
    /// Resets the source's active skill state for this context's SpaceId.
    /// </summary>
    public class SkillClearSchedule : BaseAction
    {
        public override void Execute(SkillContext context)
        {
            var id = context.Source;
            context.Lookup.ActiveSkill.Reset(id, context.SpaceId);
        }
    }

    /// <summary>
    /// After this runs, EffectTarget is -1 and EffectTargets is empty, so later target-based
    /// actions in the same evaluation touch nothing.
    /// </summary>
    public class SkillClearTargets : BaseAction
    {
        public override void Execute(SkillContext context)
        {
            context.EffectTarget = -1;
            context.EffectTargets.Clear();
        }
    }

    /// <summary>
    /// Only the counter of this context's SpaceId is zeroed on each target.
    /// </summary>
    public class SkillCounterReset : BaseAction
    {
        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                context.Lookup.ActiveSkill[context.EffectTarget].SkillSpaces[context.SpaceId].Counter = 0;
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    context.Lookup.ActiveSkill[context.EffectTargets[i]].SkillSpaces[context.SpaceId].Counter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each target is disabled until the current TotalTime plus Duration.
    /// </summary>
    public class SkillDisable : BaseAction
    {
        public int Duration;

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                context.Lookup.StatusManager.Disable(context.EffectTarget, context.RunContext.TotalTime + Duration);
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    context.Lookup.StatusManager.Disable(context.EffectTargets[i], context.RunContext.TotalTime + Duration);
                }
            }
        }
    }
}
