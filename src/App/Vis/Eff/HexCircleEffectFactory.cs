/*
 * Spawns the owner's prototype SummonEffect for a unit and returns null when the owner's prototype
 * defines none. The effect is placed at the unit's named point of interest when OptionalPivot is
 * given, and otherwise at the owner's position.
 */
using App.Battle.Components;
using UnityEngine;

namespace App.Vis.Eff
{
    public class HexCircleEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Unit;
            public IVisualUnit Owner;
            public string OptionalPivot;
        }

        public IEffect Create( EffectFactoryParam param, Context context)
        {
            var effectParam = param as HexCircleEffectFactory.Param;
            IEffect resultEffect = null;
            var owner = effectParam.Owner as Visual;
            var unit = effectParam.Unit as Visual;

            if (owner.Prototype.SummonEffect != null)
            {
                Vector3 pos= (!string.IsNullOrEmpty(effectParam.OptionalPivot)) ? unit.Poi(effectParam.OptionalPivot).position : owner.transform.position;
                resultEffect = BaseEffect.Create(context.ResourceManager.Instantiate(owner.Prototype.SummonEffect, true).GetComponent<BaseEffect>(), pos, owner.Side == App.Battle.Components.CombatSide.Player, context);

                // Sorting is offset above the unit, with a bottom filter value passed to the
                // helper.
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(unit.gameObject, (resultEffect as BaseEffect).gameObject, new Lib.Vis.Utils.OrderFilter { UseBottomFilter = true, BottomFilterValue = -20000 });

                resultEffect.Owner = owner.gameObject;

                // The Id joins the instantiated object's name with the owner's Id, so effects from
                // the same prefab get different Ids for different owners.
                resultEffect.Id = (resultEffect as BaseEffect).name + owner.Id;
            }

            return resultEffect;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null) onEffectCreated(effect);
        }
    }
}
