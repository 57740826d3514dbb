/*
 * Collects size records for player and enemy units in two lists. It sorts each list in descending
 * order and can print them to the Unity log with their indices. Sort orders both lists by surface;
 * another ordering ranks them by the larger of width and height.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Vis
{
    public class UnitSizes
    {
        public class UnitSurface
        {
            /// <summary>
            /// The constructor takes width before height, while the fields declare height first.
            /// </summary>
            public UnitSurface( string unitId, float surface, float width, float height)
            {
                UnitId = unitId;
                Surface = surface;
                Width = width;
                Height = height;
            }
            public string UnitId;
            public float Surface;
            public float Height; 
            public float Width;
        }
        public List<UnitSurface> PlayerUnits = new List<UnitSurface>();
        public List<UnitSurface> EnemyUnits = new List<UnitSurface>();

        public void Sort()
        {
            SortBySurface();
        }

        public void Log()
        {
            for (int i=0; i< PlayerUnits.Count;++i)
            {
                UnityEngine.Debug.Log(string.Format("Player Size: {0} {1} {2}", i, PlayerUnits[i].Surface, PlayerUnits[i].UnitId));
            }

            for (int i = 0; i < EnemyUnits.Count; ++i)
            {
                UnityEngine.Debug.Log(string.Format("Enemy Size: {0} {1} {2}", i, EnemyUnits[i].Surface, EnemyUnits[i].UnitId));
            }
        }

        private void SortBySurface()
        {
            // Negating CompareTo reverses the order, so the largest surface comes first: surfaces
            // 4, 9, 1 become 9, 4, 1.
            PlayerUnits.Sort((p1, p2) => p1.Surface.CompareTo(p2.Surface) * -1);
            EnemyUnits.Sort((p1, p2) => p1.Surface.CompareTo(p2.Surface) * -1);
        }

        private void SortByMaxWidthHeight()
        {
            PlayerUnits.Sort((UnitSurface p1, UnitSurface p2) => 
            {
                // Each unit ranks by its longer side, largest first. A 2 by 5 unit (key 5) comes
                // before a 4 by 4 unit (key 4).
                var p1max = Math.Max(p1.Width, p1.Height);
                var p2max = Math.Max(p2.Width, p2.Height);
                return p1max.CompareTo(p2max) * -1;
            });

            EnemyUnits.Sort((UnitSurface p1, UnitSurface p2) =>
            {
                var p1max = Math.Max(p1.Width, p1.Height);
                var p2max = Math.Max(p2.Width, p2.Height);
                return p1max.CompareTo(p2max) * -1;
            });
        }
    }
}
