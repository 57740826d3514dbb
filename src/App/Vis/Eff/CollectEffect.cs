/*
 * Makes a collectible that responds to a click. It hides its sprite, turns on its effect objects
 * and tap animation, and after two seconds cancels its owning effect through that effect's
 * context.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Vis.Eff
{
    public class CollectEffect : MonoBehaviour
    {
        public Animator TapAnimator;
        public Animator MoveAnimator;
        public BaseEffect OwningEffect;
        public List<GameObject> EffectGos;
        public SpriteRenderer collectibleSprite;
        public TextMesh textMesh;

        /// <summary>
        /// Starts hidden: the effect objects are off, the tap animation is off, and the text is
        /// cleared if a text mesh is set.
        /// </summary>
        void Awake()
        {
            TapAnimator.enabled = false;
            EffectGos.ForEach((x) => { x.SetActive(false); });
            if(textMesh != null)
            {
                textMesh.text = string.Empty;
            }
        }

        void OnMouseDown()
        {
            EffectGos.ForEach((x) => { x.SetActive(true); });
            collectibleSprite.enabled = false;
            TapAnimator.enabled = true;
            if (textMesh != null)
            {
                // Shows a random whole number from 100 to 199, because the int overload of
                // Random.Range excludes the upper bound.
                textMesh.text = Random.Range(100,200).ToString();
            }
            Invoke("Collect",2.0f);

        }

        void Collect()
        {
            OwningEffect.Context.Effects.Cancel(OwningEffect);
        }
    }
}
