/*
 * Creates a TransparencyEffect object directly, not from a prefab, for a unit using the requested
 * start value, end value, duration and interpolation flag. It gives the effect a per-unit Id and
 * cancels it through the battle effects when the unit is damaged.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    /// <summary>
    /// Visual add-onの生成処理。
    /// </summary>
    public class TransparencyEffectFactory : IEffectFactory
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
            Param tpParam = param as Param;

            IEffect result = null;

            var visual = tpParam.Unit as Visual;

            result = new TransparencyEffect(visual, tpParam.ValueFrom, tpParam.ValueTo, tpParam.Duration, tpParam.DontInterpolate);
            // The Id depends only on the visual, so successive transparency effects on the same
            // unit share one Id.
            result.Id = "TransparencyEffect" + visual.Id;
            result.Owner = visual.gameObject;

            // A handler is added on each call. Each handler captures its own result and cancels by
            // that result's Id when the unit is damaged.
            visual.OnVisualDamaged += delegate (Visual go)
            {
                context.BattleVis.Effects.Cancel(result.Id);
            };

            return result;
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Unit;
            public float ValueFrom;
            public float ValueTo;
            public float Duration;
            public float Delay;
            public bool DontInterpolate;
        }
    }
}
