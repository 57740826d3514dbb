/*
 * Configures a spawned cast effect. Set mirrors the effect's x scale when orientation is true,
 * stores the factory parameter and context, and returns the same object as an IEffect.
 */
using UnityEngine;
using App.Vis;
using App.Vis.Eff;

namespace App.Vis.Eff
{
    public class UnitCastEffect : BaseEffect
    {
        protected UnitCastEffectFactory.Param param;

        public static IEffect Set(UnitCastEffect effect, bool orientation, UnitCastEffectFactory.Param param, Context context)
        {
            Vector3 scale = effect.transform.localScale;
            // The scale is multiplied, not assigned, so calling Set twice with true on one
            // instance restores the original facing.
            scale.x *= orientation ? -1 : 1;
            effect.transform.localScale = scale;
            effect.Init(param, context);
            return effect;
        }

        public void Init(UnitCastEffectFactory.Param param, Context context)
        {
            this.param = param;
            this.Context = context;
        }
    }
}
