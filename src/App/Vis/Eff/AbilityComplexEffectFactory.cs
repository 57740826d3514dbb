/*
 * Builds the visual for a complex ability from a prototype prefab chosen by the ability's effect
 * type. Both Create overloads load the prefab from the prototypes folder under Stats.Type and pass
 * it to InitFromPrefab. InitFromPrefab picks the battle visual for the requested visual level,
 * instantiates it and wraps it as an IEffect. The callback overload loads through a coroutine on
 * Root.Instance, so onEffectCreated receives the effect only after loading finishes.
 */
using App.Battle;
using App.Battle.Components;
using UnityEngine;


namespace App.Vis.Eff
{

    public class AbilityComplexEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Source;
            public IVisualUnit Target;
            public App.Battle.Components.EffectStats Stats;
            EventReporter Reporter;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
                var p = param as AbilityComplexEffectFactory.Param;
                Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab( "Prefabs/Battle/ConSkills/Prototypes/" + p.Stats.Type, (prefab) =>
                 {
                     var effect = InitFromPrefab(prefab, p, context);

                     if (onEffectCreated != null) onEffectCreated(effect);

                 },false));
                       
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            var effectParam = param as AbilityComplexEffectFactory.Param;
            GameObject prefab = context.ResourceManager.LoadPrefab( "Prefabs/Battle/ConSkills/Prototypes/"+ effectParam.Stats.Type);

            return InitFromPrefab(prefab, effectParam, context);
        }

        private IEffect InitFromPrefab(GameObject prefab, AbilityComplexEffectFactory.Param p, Context context)
        {
            IEffect resultEffect = null;
            var pre = prefab.GetComponent<Prototype>();
            // A VisualLevel of 0 is treated as level 1. For example, VisualLevel 3 asks the
            // prototype for its level 3 battle visual; if there is none, the warning below is
            // logged and level 1 is used.
            var state = p.Stats.VisualLevel == 0 ? 1 : p.Stats.VisualLevel;
            var source = p.Source as Visual;

            GameObject bv = pre.GetBattleVisual(state);

            if (bv == null)
            {
                context.Log.Warning("AbilityComplexEffectFactory.Create() trying to create effect from prototype " + pre.name + " but no prefab visual level " + state + " exists. Using default one!");                
                bv = pre.GetBattleVisual(1); // try to get level 1 prefab
            }

            var effectController = context.ResourceManager.Instantiate(bv, true);

            var complexEffect = effectController.GetComponent<ComplexEffect>();


            // An instance carrying a ComplexEffect is configured through ComplexEffect.Set, which
            // is told whether the source fights on the player side. Otherwise its BaseEffect
            // component is returned as it is.
            if (complexEffect != null)
            {
                resultEffect =  ComplexEffect.Set(effectController.GetComponent<ComplexEffect>(), source.Side == App.Battle.Components.CombatSide.Player, p, context);
                
                
            }
            else
            {
                resultEffect = effectController.GetComponent<BaseEffect>();
            }
            return resultEffect;
        }

    }

}
