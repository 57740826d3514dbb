namespace App.Vis.Eff
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The fade effect factory.
    /// </summary>
    public class FadeEffectFactory : IEffectFactory
    {
        /// <summary>
        /// The Param.
        /// </summary>
        public class Param : EffectFactoryParam
        {
            public string Id;
        }

        /// <summary>
        /// Creates the effect.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="context">The context.</param>
        /// <param name="onEffectCreated">The on effect created.</param>
        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            var p = param as Param;
            IEffect effect = null;

            // The prefab loads in a coroutine on the root object, so onEffectCreated runs later,
            // not before this method returns; it is skipped when null.
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab("Prefabs/Battle/Effects/Fade", prefab =>
            {
                // The loaded prefab is instantiated and its BaseEffect gets the Id from the param.
                effect = InitFromPrefab(prefab, p);
                if (onEffectCreated != null)
                {
                    onEffectCreated(effect);
                }
            }));
        }

        /// <summary>
        /// Creates the effect.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="context">The context.</param>
        /// <returns>The cosiderd effect.</returns>
        public IEffect Create(EffectFactoryParam param, Context context)
        {
            // This synchronous overload always returns null; callers get a fade effect only
            // through the callback overload.
            return null;
        }

        private IEffect InitFromPrefab(GameObject prefab, Param param)
        {
            // Assumes the fade prefab carries a BaseEffect on its root and that param is a
            // FadeEffectFactory.Param.
            var instGo = Root.Instance.Res.Instantiate(prefab);
            var effect = instGo.GetComponent<BaseEffect>();
            effect.Id = param.Id; 

            return effect;
        }
    }
}
