/*
 * Static helpers for building skill logic out of small delegates. The status fields map a
 * ComponentLookup to one status list. The Select* methods pick the source, target or effect target
 * id out of a SkillContext. The other getters take such a selector as contextTargetter and read
 * that entity's stats, health, position or per-skill values. Per-skill values live at
 * ActiveSkill[entity].SkillSpaces[context.SpaceId], so context.SpaceId must be set before they are
 * read or written.
 */
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle
{
    using System;

    public static class Tools
    {
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Berserk = l => l.StatusBerserk;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Daze = l => l.StatusDazed;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Fear = l => l.StatusFear;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Haste = l => l.StatusHaste;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Invulnerable = l => l.StatusInvulnerable;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Unstoppable = l => l.StatusUnstoppable;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> MindControl = l => l.StatusMindControl;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Zombie = l => l.StatusZombie;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Slow = l => l.StatusSlow;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Poison = l => l.StatusPoison;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Chicken = l => l.StatusChicken;
        public static Func<ComponentLookup, SmallComponentList<StatusInfo>> Stealth = l => l.StatusStealth;

        public static int GetValue(SkillContext context)
        {
            return context.Value;
        }

        public static int GetValue2(SkillContext context)
        {
            return context.Value2;
        }

        public static void SetValue(SkillContext context, int value)
        {
            context.Value = value;
        }
        public static void SetValue2(SkillContext context, int value)
        {
            context.Value2 = value;
        }

        /// <summary>
        /// Max health comes from the Stats record; GetCurrentHealth reads the live Health component
        /// instead.
        /// </summary>
        public static int GetMaxHealth(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Stats[contextTargetter(context)].Health;
        }

        public static int GetCurrentHealth(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Health[contextTargetter(context)];
        }

        public static int GetCurrentAttack(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Stats[contextTargetter(context)].Attack;
        }

        public static float GetCurrentPosF(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Position[contextTargetter(context)];
        }

        public static float GetRangeF(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Stats[contextTargetter(context)].Range;
        }

        public static float GetFloatValue(SkillContext context)
        {
            return context.FloatValue;
        }

        public static float GetSkillFloatValueF(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            // The slot is chosen by the context's SpaceId, while the selector picks only whose
            // ActiveSkill is read.
            return context.Lookup.ActiveSkill[contextTargetter(context)].SkillSpaces[context.SpaceId].FloatVal;
        }
        public static int GetSkillIntValue(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.ActiveSkill[contextTargetter(context)].SkillSpaces[context.SpaceId].IntVal;
        }
        public static int GetSkillCounterValue(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.ActiveSkill[contextTargetter(context)].SkillSpaces[context.SpaceId].Counter;
        }

        public static void SetFloatValue(SkillContext context, float value)
        {
            context.FloatValue = value;
        }

        public static float GetRangePointF(SkillContext context, System.Func<SkillContext, int> contextTargetter)
        {
            // Uses the selected entity's own Range stat as the offset.
            return GetCustomRangePointF(context, contextTargetter, context.Lookup.Stats[contextTargetter(context)].Range);
        }

        public static float GetCustomRangePointF(SkillContext context, System.Func<SkillContext, int> contextTargetter, float range)
        {
            int target = contextTargetter(context);
            // Player adds the range and any other side subtracts it, so position 5 with range 3
            // gives 8 for Player and 2 otherwise.
            return context.Lookup.Position[target] + (context.Lookup.Team[target] == CombatSide.Player ? range :-range);
        }

        public static float GetPos(SkillContext context, Func<SkillContext, int> contextTargetter)
        {
            return context.Lookup.Position[contextTargetter(context)];
        }

        public static void SetSkillValue(SkillContext context, Func<SkillContext, int> contextTargetter, float value)
        {
            context.Lookup.ActiveSkill.SetFloatValue(contextTargetter(context), context.SpaceId,  value);
        }

        public static void SetSkillValue(SkillContext context, Func<SkillContext, int> contextTargetter, int value)
        {
            context.Lookup.ActiveSkill.SetIntValue(contextTargetter(context), context.SpaceId, value);
        }

        /// <summary>
        /// These are the usual contextTargetter arguments for the getters and setters above.
        /// </summary>
        public static int SelectSourceEntity(SkillContext context)
        {
            return context.Source;
        }
        public static int SelectTargetEntity(SkillContext context)
        {
            return context.Target;
        }
        public static int SelectEffectTargetEntity(SkillContext context)
        {
            return context.EffectTarget;
        }

        public static CombatSide FlipSide(CombatSide side)
        {
            // (value + 1) % 2 swaps 0 and 1, the same mapping as SkillTargetAoE.FriendlySelector.
            return (CombatSide) (((int) side + 1)%2);
        }
    }
}
