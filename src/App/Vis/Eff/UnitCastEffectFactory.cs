/*
 * Loads a named cast effect from the status effects folder, either through a coroutine with a
 * callback or synchronously. It then instantiates the prefab and hands the whole parameter set,
 * with the source's side, to UnitCastEffect.Set. Null is returned after an error is logged when no
 * prefab loads.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class UnitCastEffectFactory : IEffectFactory
    {
        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            Param p = param as Param;

            // Root's coroutine runner does the load, so onEffectCreated fires only after the load
            // finishes.
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { "Prefabs/Battle/Effects/StatusFX/", p.EffectName }), delegate(GameObject prefab) {
                IEffect effect = InitFromPrefab(prefab, p, context);
                if (onEffectCreated != null)
                {
                    onEffectCreated(effect);
                }
            }, false));
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            Param p = param as Param;

            GameObject prefab = context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { "Prefabs/Battle/Effects/StatusFX/", p.EffectName }));

            return InitFromPrefab(prefab, p, context);
        }

        private IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
        {
            var source = p.Source as Visual;
            if (prefab == null)
            {
                context.Log.Error("StatusEffectFactory.Create() " + p.EffectName + " no prefab found");
                return null;
            }

            // The prefab must carry a UnitCastEffect component.
            UnitCastEffect effect = context.ResourceManager.Instantiate(prefab, true).GetComponent<UnitCastEffect>();
            // The orientation flag is true for a player-side source, the same rule the other
            // factories use.
            UnitCastEffect.Set(effect, source.Side == CombatSide.Player, p, context);

            return effect;
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Source;
            public IVisualUnit[] Targets;
            public string EffectName;
            public string EffectId;
            public int TargetCount;
        }
    }
}
