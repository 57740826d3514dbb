/*
 * Tints a list of sprite renderers with a named color taken from a SkinColorsDef. It falls back to
 * the definition's first entry on Awake and whenever a name isn't found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class SkinColor : MonoBehaviour
    {
        public SkinColorsDef Colors;

        [SerializeField]
        private List<SpriteRenderer> bodyParts;

        public SkinColorsDef.SkinColors CurrentColor { get; private set; }

        /// <summary>
        /// Only sets the current color; the sprites are repainted when SetSkinColor runs. Colors
        /// needs at least one entry.
        /// </summary>
        private void Awake()
        {
            CurrentColor = Colors.Colors[0];
        }

        private void Refresh()
        {
            for ( int i = 0; i < bodyParts.Count; i++)
            {
                bodyParts[i].color = CurrentColor.Color;
            }
        }

        /// <summary>
        /// Names match exactly and case-sensitively, and the first match wins. Both branches
        /// repaint every body part.
        /// </summary>
        public void SetSkinColor(string id)
        {
            var c = Colors.Colors.Find(x => x.Name.Equals(id));
            if (c != null)
            {
                CurrentColor = c;
                Refresh();
            }
            else
            {
                CurrentColor = Colors.Colors[0];
                Refresh();
            }
        }
    }

}
