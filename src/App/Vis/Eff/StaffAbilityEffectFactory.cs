/*
 * Attaches the source prototype's ability effect to the source's "ability" point. The instance is
 * created at the origin, reparented to that point at local zero, and given back its own local
 * scale, so it follows the point without inheriting the point's scale. Nothing is created, and
 * null is returned, when the prototype has no ability effect.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class StaffAbilityEffectFactory : IEffectFactory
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
            Param stfParam = param as Param;

            IEffect stf = null;
            var stfSrc = stfParam.Source as Visual;
            if (stfSrc.Prototype.AbilityEffect != null)
            {
                GameObject effectObj = context.ResourceManager.Instantiate(stfSrc.Prototype.AbilityEffect, true);
                stf = BaseEffect.Create(effectObj.GetComponent<BaseEffect>(), Vector3.zero, stfSrc.Side == CombatSide.Player, context);
                var stfTransform = stf as MonoBehaviour;
                var poi = stfSrc.Poi("ability");
                // The scale is read after Create, so it already includes the player-side x flip.
                var scale = effectObj.transform.localScale;
                // SetParent keeps the world transform by default, which would change local values
                // under a scaled point. The two assignments after it reset the position and scale
                // to the intended local values.
                stfTransform.transform.SetParent(poi);
                stfTransform.transform.localPosition = Vector3.zero;
                stfTransform.transform.localScale = scale;
                stf.Id = (stf as BaseEffect).name + stfSrc.Id;
                stf.Owner = stfSrc.gameObject;
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(stfSrc.gameObject, (stf as BaseEffect).gameObject, new Lib.Vis.Utils.OrderFilter { BottomFilterValue = -20000, UseBottomFilter = true, });
            }

            return stf;
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Source;
        }

    }
}
