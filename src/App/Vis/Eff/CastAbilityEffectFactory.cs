/*
 * Starts the visual side of an ability cast. It asks context.Effects for the ability effect on the
 * source and fires the source's cast animation trigger. Create returns null, so the manager adds
 * nothing further from this factory.
 */
using App.Battle;
using App.Battle.Components;
using UnityEngine;


namespace App.Vis.Eff
{

    public class CastAbilityEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Source;
            public IVisualUnit Target;
            public App.Battle.Components.EffectStats Stats;
            EventReporter Reporter;
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            var effectParam = param as CastAbilityEffectFactory.Param;
            IEffect resutEffect = null;
            var source = effectParam.Source as Visual;


            // StartAbilityEffect creates the effect through the manager's own factory and adds it
            // there, not through this return value.
            context.Effects.StartAbilityEffect(effectParam.Source);

            //cast anim
            source.TriggerAnimState((Defs.Triggers.Cast));


            return resutEffect;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null) onEffectCreated(effect);
        }
    }

}
