/*
 * Activates the variant whose GameObject name matches, deactivates the others, applies its object
 * toggles and tints, and returns the name actually used.
 */
namespace Map
{
    using System.Collections.Generic;
    using UnityEngine;

    public class VariantApplicator
    {
        public string Apply(List<Variant> variants, string name)
        {
            Variant target = variants.Find(x => x.Name == name);
            if (target == null)
            {
                // An unknown name falls back to the first variant, and an empty list makes this
                // index throw.
                target = variants[0];
            }

            // turn on/off all variants
            for (int i = 0; i < variants.Count; ++i)
            {
                variants[i].gameObject.SetActive(variants[i] == target);
            }

            // variant specific objects
            target.ObjectsToTurnOff.ForEach(x => { x.SetActive(false); });

            target.ObjectsToTurnOn.ForEach(x => { x.SetActive(true); });

            // recolor renderers
            foreach (Variant.ColorFilter filter in target.ColorFilters)
            {
                filter.Renderers.ForEach(x => { x.color = filter.Value; });
            }

            return target != null ? target.Name : null;
        }
    }
}
