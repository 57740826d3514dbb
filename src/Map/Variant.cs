/*
 * Describes one look of a map object: objects to enable, objects to disable, and colors for groups
 * of sprite renderers. It is identified by its GameObject name.
 */
namespace Map
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Variant : MonoBehaviour
    {
        public List<GameObject> ObjectsToTurnOn;
        public List<GameObject> ObjectsToTurnOff;
        public List<ColorFilter> ColorFilters;

        [Serializable]
        public class ColorFilter
        {
            public List<SpriteRenderer> Renderers;
            public Color Value;
        }

        public string Name
        {
            get { return this.gameObject.name; }
        }
    }
}
