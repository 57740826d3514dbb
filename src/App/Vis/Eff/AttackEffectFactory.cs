/*
 * Spawns the attack effect defined by the attacker's prototype at the attacker's attack point of
 * interest, and returns null when the prototype has none. The callback overload simply calls the
 * synchronous one.
 */
using App.Battle.Components;
using App.Vis;
using UnityEngine;

namespace App.Vis.Eff
{

    public class AttackEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Attacker;
        }

        public IEffect Create( EffectFactoryParam param, Context context)
        {
            var effectParam = param as AttackEffectFactory.Param;
            IEffect resultEffect = null;
            var attacker = effectParam.Attacker as Visual;

            if (attacker.Prototype.AttackEffect)
            {
                var effectPos = attacker.Poi(Defs.Poi.Attack);
                var effectPosVec = attacker.PoiVec(Defs.Poi.Attack);
           
                resultEffect = BaseEffect.Create(context.ResourceManager.Instantiate(attacker.Prototype.AttackEffect, true).GetComponent<BaseEffect>(), effectPos.position, attacker.Side == App.Battle.Components.CombatSide.Player, context);

                resultEffect.Owner = attacker.gameObject;

                // The Id is built from the attacker's Id, so the effect can be looked up or
                // cancelled by Id through the effect manager.
                resultEffect.Id = "AttackEffect" + attacker.Id;

                // The effect's sorting order is offset above the attacker's object, so it is
                // layered relative to that unit.
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(attacker.gameObject, (resultEffect as BaseEffect).gameObject, null);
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
