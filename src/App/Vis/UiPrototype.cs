/*
 * Holds a unit's sprites per star level, filled from the inspector, and returns the sprite for a
 * given star count.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;

namespace App.Vis {

    public class UiPrototype : MonoBehaviour {
        [System.Serializable]
        public class StarsVisualUi {
            public int Stars;
            public Sprite UiVisual;
            public Sprite Visual;
        }
        public List<StarsVisualUi> Stars = new List<StarsVisualUi>();

        /// <summary>
        /// Takes the first entry with that star count, or null if there is none; squared prefers
        /// Visual and falls back to UiVisual when Visual is unset.
        /// </summary>
        public Sprite GetUiVisual(int stars, bool squared = false) {

            StarsVisualUi sv = Stars.Find(x => x.Stars == stars);
            if (sv == null) {
                return null;
            }

            if (squared && sv.Visual != null) {
                return sv.Visual;
            }
            return sv.UiVisual;
        }

    }

}
