/*
 * Creates a HitFlashEffect for a unit, with an Id built from the unit's Id. It also subscribes a
 * handler that cancels that effect by Id through context.BattleVis.Effects whenever the unit
 * reports visual damage.
 */
using App.Battle.Components;
using UnityEngine;

namespace App.Vis.Eff
{

    public class FlashEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Unit;
        }
        public IEffect Create( EffectFactoryParam param, Context context)
        {
            var effectParam = param as FlashEffectFactory.Param;
            IEffect resultEffect = null;
            var unit = effectParam.Unit as Visual;

            resultEffect = new HitFlashEffect(unit);
            resultEffect.Owner = unit.gameObject;
            resultEffect.Id = "FlashEffect" + unit.Id;

            // Each call adds another handler to OnVisualDamaged.
            unit.OnVisualDamaged += (Visual go) =>
            {
                context.BattleVis.Effects.Cancel(resultEffect.Id);

            };
              
            return resultEffect;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null) onEffectCreated(effect);
        }
    }

}
