/*
 * Builds the collectible battle effect. Create loads the effect prefab through the resource
 * manager in a coroutine on Root; its callback passes the prefab to InitFromPrefab and hands the
 * result to onEffectCreated when one is given. InitFromPrefab instantiates the prefab, names the
 * effect by its object name and the current time, leaves it without an owner, places it through
 * BaseEffect.Create at the parameter's position and calls Init.
 */
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class CollectibleEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public Vector3 Position;
            public int Value;
        }

        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(Extensions.Combine(new string[2] {"Prefabs/Battle/Effects/", "CollectibleEffect"}), prefab =>
            {
                var effect = this.InitFromPrefab(prefab, param, context);
                if (onEffectCreated != null)
                {
                    onEffectCreated(effect);
                }
            }, false));
        }

        public IEffect InitFromPrefab(GameObject prefab, EffectFactoryParam param, Context context)
        {
            // param must be a Param; anything else is null here and reading Position throws.
            var castParam = param as Param;

            var go =  context.ResourceManager.Instantiate(prefab, true, null);
            var effect = go.GetComponent<BaseEffect>();
            // Id is the object name, an underscore and Time.time, for example name_12.5.
            effect.Id = effect.name + "_" + Time.time;
            effect.Owner = null;

            var created = BaseEffect.Create(effect, castParam.Position, false, context);
            effect.Init();
            return created;
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            return null;
        }
    }  
}
