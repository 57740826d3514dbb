/*
 * Places the attacker prototype's impact effect at a given x on the attacker's own height. The
 * effect is owned by the attacker and sorted above it, since there is no receiver. Null is
 * returned when the prototype has no impact effect, and the callback overload passes that result
 * on unchanged.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class SplashEffectFactory : IEffectFactory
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
            Param splashParam = param as Param;

            IEffect splashEffect = null;
            var attacker = splashParam.Attacker as Visual;
            if (attacker.Prototype.ImpactEffect)
            {
                // The x position comes from Param.Position, and y is the attacker's transform y,
                // so the splash appears on the attacker's line.
                Vector3 pos = new Vector3(splashParam.Position, attacker.transform.position.y, 0);
                var impactEffect = context.ResourceManager.Instantiate(attacker.Prototype.ImpactEffect, true).GetComponent<BaseEffect>();
                splashEffect = BaseEffect.Create(impactEffect, pos, attacker.Side == CombatSide.Player, context);
                (splashEffect as BaseEffect).Owner = attacker.gameObject;
                // The Id is built from the effect name and the attacker Id, so several splashes by
                // one attacker with one prefab share an Id.
                splashEffect.Id = (splashEffect as BaseEffect).name + attacker.Id;
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(attacker.gameObject, (splashEffect as BaseEffect).gameObject, new Lib.Vis.Utils.OrderFilter { BottomFilterValue = -20000, UseBottomFilter = true, });
            }

            return splashEffect;
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Attacker;
            public float Position;
        }

    }
}
