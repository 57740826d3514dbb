using System.Collections.Generic;
using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Searches through an object's whole subtree, and material and sorting changes of its renderers
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The first descendant (inactive ones too, depth first) named name whose parent is named
        /// parentName when parentName is given; null when there is none.
        /// </summary>
        public static GameObject FindDeep(this GameObject go, string name, string parentName = null)
        {
            foreach (Transform child in go.transform)
            {
                if (child.name == name && (parentName == null || child.parent.name == parentName))
                    return child.gameObject;
                GameObject found = child.gameObject.FindDeep(name, parentName);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Adds to list every descendant that FindDeep would accept, depth first.
        /// </summary>
        public static void FindAllDeep(this GameObject go, string name, ref List<GameObject> list, string parentName = null)
        {
            foreach (Transform child in go.transform)
            {
                if (child.name == name && (parentName == null || child.parent.name == parentName))
                    list.Add(child.gameObject);
                child.gameObject.FindAllDeep(name, ref list, parentName);
            }
        }

        /// <summary>
        /// Shifts the renderers of target so that its highest order is one below the lowest order
        /// of reference.
        /// </summary>
        public static void SetSortingOrderOffsetBehind(this GameObject reference, GameObject target, Utils.OrderFilter filter = null)
        {
            KeyValuePair<int, int> targetLimits = Utils.SortingOrderOffsetLimits(target, filter);
            int offset = Utils.SortingOrderOffsetLimits(reference, filter).Key - 1 - targetLimits.Value;
            Utils.SetSortingOrderOffset(offset, target, filter);
        }

        /// <summary>
        /// Puts the renderers under go into the sorting layer, through its SortingLayer component.
        /// </summary>
        public static void AddSortingLayer(this GameObject go, string layerName)
        {
            SortingLayer sortingLayer = go.GetComponent<SortingLayer>();
            if (sortingLayer == null)
                sortingLayer = go.AddComponent<SortingLayer>();
            sortingLayer.ApplySortingLayer(layerName);
        }

        /// <summary>
        /// Destroys every child of t.
        /// </summary>
        public static void Clear(this Transform t)
        {
            foreach (Transform child in t)
                Object.Destroy(child.gameObject);
        }

        /// <summary>
        /// Shows or hides every sprite under go.
        /// </summary>
        public static void SetSpriteRenderers(this GameObject go, bool enabled)
        {
            foreach (SpriteRenderer ren in go.GetComponentsInChildren<SpriteRenderer>(true))
                ren.enabled = enabled;
        }

        /// <summary>
        /// Mirrors the particles under go along x when go is mirrored (negative x scale), and back
        /// when it is not.
        /// </summary>
        public static void FlipParticlesInGameObject(this GameObject go)
        {
            float flipX = go.transform.lossyScale.x < 0f ? 1f : 0f;
            foreach (ParticleSystemRenderer ren in go.GetComponentsInChildren<ParticleSystemRenderer>(true))
            {
                Vector3 flip = ren.flip;
                flip.x = flipX;
                ren.flip = flip;
            }
        }

        public static void SetMaterial(this GameObject go, Material material)
        {
            foreach (Renderer ren in go.GetComponentsInChildren<Renderer>(true))
                ren.sharedMaterial = material;
        }

        public static void SetMaterial(this SpriteRenderer ren, Material material)
        {
            ren.sharedMaterial = material;
        }

        public static void SetMaterialVector3(this SpriteRenderer ren, string nameX, float x, string nameY, float y, string nameZ, float z)
        {
            ren.sharedMaterial.SetFloat(nameX, x);
            ren.sharedMaterial.SetFloat(nameY, y);
            ren.sharedMaterial.SetFloat(nameZ, z);
        }
    }
}
