/*
 * Starts a named status effect on a target visual. The prefab is loaded from the status effects
 * folder, either through a coroutine with a callback or synchronously. InitFromPrefab then asks
 * the target to start the effect at the prefab's chosen point and registers its Id. The effect is
 * cancelled by Id when the target is damaged or, when StopOnVisualDamaged is false, when the
 * target is destroyed. The value handed back is null in both paths, because the effect is started
 * by the target's own call rather than created here.
 */
using App.Battle.Components;
using System;
using App.Vis.Library;
using UnityEngine;

namespace App.Vis.Eff
{
    public class StatusEffectFactory : IEffectFactory
    {
        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            Param p = param as Param;

            // Root's coroutine runner does the load, so the callback runs later, possibly after
            // this method has returned.
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { "Prefabs/Battle/Effects/StatusFX/", p.EffectName }), delegate (GameObject prefab)
            {
                IEffect effect = InitFromPrefab(prefab, p, context);
                if (onEffectCreated != null)
                {
                    onEffectCreated(effect);
                }
            }, false));
        }

        public IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
        {
            IEffect effect = null;
            var target = p.Target as Visual;
            if (prefab == null)
            {
                context.Log.Error("StatusEffectFactory.Create() " + p.EffectName + " no prefab found");
                return null;
            }

            // The default attach point is top-centre. A PoiList on the prefab overrides it.
            string poi = Defs.Poi.TopCenter;
            var poilist = prefab.GetComponent<PoiList>();
            if (poilist != null)
            {
                poi = poilist.PoiName;
            }

            // Passes the world-space flag as 1 or 0, a scale of 1 and a white tint.
            target.StartEffectOnVisual(p.EffectId, prefab, poi, prefab.GetComponent<BaseEffect>().WorldSpace ? 1 : 0, 1, Color.white);
            target.RegisterStatusEffect(p.EffectId);

            // A handler is added on each creation and is not removed here. Each handler cancels
            // this Id and drops it from the target's registered list.
            if (p.StopOnVisualDamaged)
            {
                target.OnVisualDamaged += delegate (Visual visual)
                {
                    context.BattleVis.Effects.Cancel(p.EffectId);
                    target.RegisteredEffects.Remove(p.EffectId);
                };
            }
            else
            {
                target.OnVisualDestroyed += delegate (Visual visual)
                {
                    context.BattleVis.Effects.Cancel(p.EffectId);
                    target.RegisteredEffects.Remove(p.EffectId);
                };
            }

            return effect;
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            Param p = param as Param;

            GameObject prefab = context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { "Prefabs/Battle/Effects/StatusFX/", p.EffectName }));

            return InitFromPrefab(prefab, p, context);
        }

        public class Param : EffectFactoryParam
        {
            public IVisualUnit Target;
            public string EffectName;
            public string EffectId;
            public bool StopOnVisualDamaged;
        }
    }
}
