/*
 * Creates a text banner effect. The asynchronous Create loads the fixed EndlessWave prefab from
 * the battle effects folder, instantiates it, writes the parameter's text into its TextMesh and
 * passes its BaseEffect to the callback. The synchronous Create returns null.
 */
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class TextualEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
           public string Text;
        }

        private const string EffectPrefabName = "EndlessWave";

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            return null;
        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            Param p = param as Param;
            string FullPath = "Prefabs/Battle/Effects/" + EffectPrefabName;
            Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(FullPath, prefab => {
                // If the prefab fails to load, the callback is never invoked.
                if (prefab != null)
                {
                    var t = InitFromPrefab(prefab, p, context);
                    if (onEffectCreated != null)
                    {
                        onEffectCreated(t);
                    }
                }
            }));
        }

        private IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
        {
            GameObject go = context.ResourceManager.Instantiate(prefab);
            // GetComponentInChildren also checks the root object, so the TextMesh may sit on the
            // root itself.
            TextMesh txtMesh = go.GetComponentInChildren<TextMesh>();
            txtMesh.text = p.Text;
            BaseEffect effect = go.GetComponent<BaseEffect>();
            return effect;
        }
    }
}
