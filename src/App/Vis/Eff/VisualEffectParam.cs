/*
 * Plain data holder that Visual.StartEffectOnVisual fills and hands to AnimStartEffect listeners:
 * the prefab, the owning visual, the pivot name and transform, scale, direction and color.
 */
using UnityEngine;
using App.Battle;

namespace App.Vis.Eff
{
    public class VisualEffectParam : EffectFactoryParam
    {
        public GameObject Visual;
        public GameObject EffectPrefab;
        public string Id;
        public string Pivot;
        public Transform PivotTr;
        public float Scale = 1.0f;
        public Vector3 Direction;
        public int WorldSpace;
        public bool UseDirection;
        public Color Color = Color.white;
    }
}
