/*
 * Loads a status effect prefab by name and attaches it to a target visual at a point of interest.
 * Its removal is tied to the target being damaged or destroyed. The asynchronous Create loads the
 * prefab in a coroutine and passes the result to the callback, while the synchronous Create loads
 * it directly. Both go through InitFromPrefab.
 */
namespace App.Vis.Eff
{
    using App.Battle.Components;
    using System;
    using App.Vis.Library;
    using UnityEngine;

    /// <summary>
    /// The HP effect factory.
    /// </summary>
    public class HPEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Target;
            public string EffectName;
            public string EffectId;
            public bool StopOnVisualDamaged;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            var p = param as Param;
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab("Prefabs/Battle/Effects/StatusFX/"
                + p.EffectName, prefab =>
            {
                var effect = InitFromPrefab(prefab, p, context);
                if (onEffectCreated != null)
                {
                    onEffectCreated(effect);
                }
            }));
        }

        /// <summary>
        /// Returns null when the prefab is missing. Otherwise it starts the effect on the target,
        /// then looks the effect up in the context by EffectId and returns that.
        /// </summary>
        public IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
        {
            IEffect effect = null;
            Visual target = p.Target as Visual;
            if (prefab == null)
            {
                context.Log.Error("StatusEffectFactory.Create() " + p.EffectName + " no prefab found");
                return null;
            }
            // The prefab's PoiList, when present, replaces the default top-center attachment
            // point.
            string poiName = Defs.Poi.TopCenter;
            var poiList = prefab.GetComponent<PoiList>();
            if (poiList != null)
            {
                poiName = poiList.PoiName;
            }
            // Passes 1 when the prefab's BaseEffect is flagged WorldSpace and 0 otherwise.
            target.StartEffectOnVisual(p.EffectId, prefab, poiName, prefab.GetComponent<BaseEffect>().WorldSpace ? 1 : 0, 1f, Color.white, null);
            effect = context.Effects.GetEffect(p.EffectId);
            target.RegisterStatusEffect(p.EffectId);

            // Only one handler is added. With StopOnVisualDamaged set, damage ends the effect;
            // otherwise it lasts until the target is destroyed. In both cases the effect is
            // cancelled and removed from the target's registered effects.
            if (p.StopOnVisualDamaged)
            {
                target.OnVisualDamaged += (Visual go) =>
                {
                    context.BattleVis.Effects.Cancel(p.EffectId);
                    target.RegisteredEffects.Remove(p.EffectId);
                };
            }
            else
            {
                target.OnVisualDestroyed += (Visual go) =>
                {
                    context.BattleVis.Effects.Cancel(p.EffectId);
                    target.RegisteredEffects.Remove(p.EffectId);
                };
            }

            return effect;
        }

        /// <summary>
        /// Creates the effect.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="context">The context.</param>
        /// <returns>The cosiderd effect.</returns>
        public IEffect Create(EffectFactoryParam param, Context context)
        {
            Param p = param as Param;
            Visual target = p.Target as Visual;
            var prefab = context.ResourceManager.LoadPrefab("Prefabs/Battle/Effects/StatusFX/"
                + p.EffectName);
            return InitFromPrefab(prefab, p, context);
        }
    }
}
