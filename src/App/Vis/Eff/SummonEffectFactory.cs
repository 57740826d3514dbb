/*
 * Plays the summon sequence through the context's effect starters: a hex circle at the unit's
 * pivot, the owner card's summon trigger and ability effect, and a fade-in of the unit. No effect
 * object is created here, so both Create overloads produce null.
 */
using App.Battle.Components;
using System;


namespace App.Vis.Eff
{
    /// <summary>
    /// ユニット召喚時に付加されるエフェクト生成。
    /// </summary>
    public class SummonEffectFactory : IEffectFactory
    {
        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null)
            {
                onEffectCreated(effect);
            }
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            Param summonParam = param as Param;
            
            IEffect summonEffect = null;

            Visual unit = summonParam.Unit as Visual;
            // The card role is taken from the Owner field; only the card receives the summon
            // animation trigger.
            Visual card = summonParam.Owner as Visual;

            context.Effects.StartHexCircleEffect(summonParam.Unit, summonParam.Owner, "pivot");

            card.TriggerAnimState(Defs.Triggers.Summon);
            context.Effects.StartAbilityEffect(summonParam.Owner);

            // The unit starts fully transparent and is brought to full opacity.
            context.Effects.StartTransparencyEffect(summonParam.Unit, 0.0f, 1.0f, 0.66f, true);

            return summonEffect;
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Unit;
            public IVisualUnit Owner;
        }

    }
}
