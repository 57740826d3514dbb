/*
 * Instantiates the effect prefab named by an animation-driven VisualEffectParam and attaches it to
 * a pivot inside the visual. When no pivot transform is given, it finds one by a deep name search.
 * It then either places the effect at the pivot in world space or parents it there, and restores
 * the prefab's original z. Finally it applies color, horizontal scale, direction and sorting
 * order, adds the effect to context.Effects and calls Init.
 */
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
    public class FromAnimationEffectFactory : IEffectFactory
    {
        public FromAnimationEffectFactory() { }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null) onEffectCreated(effect);
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            var effectParam = param as VisualEffectParam;
            IEffect resultEffect = null;

            var effectGO = context.ResourceManager.Instantiate(effectParam.EffectPrefab, true);
            float initialZPos = effectGO.transform.position.z;

            BaseEffect effectScript = effectGO.GetComponent<BaseEffect>();
            effectScript.Id = effectParam.Id;
            effectScript.Owner = effectParam.Visual;

            var addedEffect = BaseEffect.Create(effectScript, Vector3.zero, false, context);

            //pivot
            if (effectParam.PivotTr == null)
            {
                // The found transform is written back into the param, so later uses of the same
                // param skip the search.
                var go = GameObjectExtensions.FindDeep(effectParam.Visual.gameObject, effectParam.Pivot, null);
                if (go != null)
                {
                    effectParam.PivotTr = go.transform;
                }
            }
            // A WorldSpace of -1 defers to the prefab's own setting. A value of 0 parents the
            // effect to the pivot, and any other value places it at the pivot in world space.
            bool useWorldSpace = effectParam.WorldSpace == -1 ? effectScript.WorldSpace : (effectParam.WorldSpace == 0 ? false : true);
            
            if (effectParam.PivotTr != null)
            {
                if (useWorldSpace)
                {
                    effectGO.transform.position = effectParam.PivotTr.position;
                }
                else
                {
                    // Local scale is saved and restored around SetParent, so the effect keeps the
                    // prefab's scale relative to the pivot.
                    var scale = effectGO.transform.localScale;

                    effectGO.transform.SetParent(effectParam.PivotTr);
                    effectGO.transform.localPosition = Vector3.zero;
                    effectGO.transform.localScale = scale;
                }
            }
            else
            {
                context.Log.Error(string.Format("VisualEffectFactory.Create() effect {0} -> no transform {1} inside visual {2} found", effectParam.EffectPrefab.name, effectParam.Pivot, effectParam.Visual.name));
            }

            // Whatever the placement, z is reset to the z the instance had right after
            // instantiation.
            var effectGOPos = effectGO.transform.position;
            effectGOPos.z = initialZPos;
            effectGO.transform.position = effectGOPos;            

            // color
            if (effectParam.Color != Color.white)
            Lib.Vis.Utils.SetColor(effectGO, effectParam.Color, true);


            // scale
            var effectScale = effectGO.transform.localScale;

            // Only x is multiplied, so a Scale of -1 mirrors the effect horizontally.
            effectScale.x *= effectParam.Scale;

            effectGO.transform.localScale = effectScale;



            if (effectParam.UseDirection)
            {
                // The rotation is the signed angle of Direction from the x axis, mirrored when the
                // world x scale is negative. For example, Direction (0,-1) gives 90, then -90, and
                // 270 under a negative lossy scale.
                var d = Vector2.Angle(new Vector2(1f,0f), effectParam.Direction);                
                if (effectParam.Direction.y < 0f) d = -d;
                if (effectGO.transform.lossyScale.x < 0f) d = 180 - d;

                effectGO.transform.localEulerAngles = new Vector3(0f, 0.0f, d);
            }

            // sorting order
            if (effectScript.IgnoreNegativeSortingOrder)
            {
                Lib.Vis.Utils.SetSortingOrderOffsetAboveIgnoreNegative(effectParam.Visual.gameObject, effectGO, null);
            }
            else
            {
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(effectParam.Visual.gameObject, effectGO, null);
            }


            // The effect is registered here, before Init runs.
            context.Effects.Add(addedEffect);

            effectScript.Init();

            // Always returns null, so a caller that passes the result to EffectManager.Add does
            // not add the effect a second time.
            return resultEffect;
        }
    }

}
