/*
 * Creates a prefab effect at a world position. The prefab is loaded from EffectDir or the default
 * effects folder. The effect is placed at the target's pivot point when a target is given, or at
 * Param.Position otherwise, and y can be replaced by a random height on the battle path. Both
 * Create overloads share InitFromPrefab, and the callback overload runs it from a coroutine.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class WorldPositionFactory : IEffectFactory
    {
        private IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
        {
            IEffect effect = null;
            var target = p.Target as Visual;

            var position = p.Position;
            // A target overrides Position completely, including y and z.
            if (target != null)
            {
                position = target.Poi(Defs.Poi.Pivot).position;
            }
            // A random 0–1 offset is mapped by the environment to a height on the path, so y
            // varies per call while x and z stay.
            if (p.RandomYOnPath)
            {
                float y = context.BattleEnv.Offset01ToPosY(UnityEngine.Random.Range(0f, 1f));
                position.y = y;
            }
            // Orientation is always true here, regardless of any side.
            effect = BaseEffect.Create(context.ResourceManager.Instantiate(prefab, true).GetComponent<BaseEffect>(), position, true, context);

            // Without an Id, one is built from the name and the current time. For example, name
            // "Blast" at 12.5 seconds gives "WorldPositionEffectBlast12.5". Two such effects made
            // in the same frame share that Id.
            if (string.IsNullOrEmpty(p.Id))
            {
                effect.Id = "WorldPositionEffect" + p.EffectName + Time.time;
            }
            else
            {
                effect.Id = p.Id;
            }

            return effect;
        }

        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            Param p = param as Param;

            // A null or empty EffectDir falls back to the default effects folder, the same rule
            // used by the synchronous overload.
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { string.IsNullOrEmpty(p.EffectDir) ? "Prefabs/Battle/Effects/" : p.EffectDir, p.EffectName }), delegate (GameObject prefab) {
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
            GameObject prefab = context.ResourceManager.LoadPrefab(Extensions.Combine(new string[] { string.IsNullOrEmpty(p.EffectDir) ? "Prefabs/Battle/Effects/" : p.EffectDir, p.EffectName }));

            return InitFromPrefab(prefab, p, context);
        }

        public class Param : EffectFactoryParam
        {
            public string EffectName;
            public string EffectDir;
            public string Id;
            public Vector3 Position;
            public IVisualUnit Target;
            public bool RandomYOnPath;
        }
    }
}
