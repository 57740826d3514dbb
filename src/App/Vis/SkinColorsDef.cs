/*
 * Holds a serializable list of named colors on a component, which SkinColor reads to find a color
 * by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class SkinColorsDef : MonoBehaviour
    {
        [Serializable]
        public class SkinColors
        {
            public string Name;
            public Color Color;
        }

        public List<SkinColors> Colors;
    }
}
