/*
 * Turns taps on the battle field into callbacks. Each frame, Update checks for a new primary press
 * that is not over UI and converts it to world space. It reports the point to
 * BattleFieldTouchAction and, when VisualTouchAction is set, the visuals under it. Candidates come
 * from the context's visual manager, pass VisualFilter, are hit-tested against their boxes and may
 * be reordered by VisualSorter before delivery.
 */
using System;
using System.Collections.Generic;
using Lib.Vis;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Vis
{
    public class BattleEnvPicker
    {
        public class Context
        {
            public Camera Camera;
            public BattleVisualManager EntityManager;
        }

        public Action<Vector2> BattleFieldTouchAction;
        public Action<List<Visual>> VisualTouchAction;
        public Func<Visual, bool> VisualFilter;
        public Action<List<Visual>> VisualSorter;
        
        private Context context;
        /// <summary>
        /// Reused buffer: every search clears it, so a list handed to VisualTouchAction changes on
        /// the next touch.
        /// </summary>
        private List<Visual> touchedVisuals;        
        private Func<Visual, Vector3, bool> VisualTouchedQuery;

        public BattleEnvPicker(Context context)
        {
            this.context = context;
            this.touchedVisuals = new List<Visual>();
            this.VisualTouchedQuery = VisualBoxHit;
            this.Enabled = true;
        }

        public bool Enabled { get; set; }

        public void Update()
        {
            // Enabled starts true and gates all handling; presses over UI objects are ignored.
            if (this.Enabled && Input.GetMouseButtonDown(0) && !Utils.IsPointerOverUIObject())
            {
                var cursor = ConvertScreenToWorldPoint(Input.mousePosition);

                if (BattleFieldTouchAction != null)
                {
                    BattleFieldTouchAction(cursor);
                }

                if (VisualTouchAction != null)
                {
                    var visuals = FindTouchedVisuals(cursor);
                    // The callback fires only when at least one visual was hit.
                    if (visuals.Count > 0)
                    {
                        VisualTouchAction(visuals);
                    }
                }
            }
        }

        /// <summary>
        /// Tests the world point against the visual's box from Box(false), using its center and
        /// size.
        /// </summary>
        private static bool VisualBoxHit(Visual visual, Vector3 position)
        {
            var box = visual.Box(false);
            return Utils.IsPointInsideBox(box.Center, box.Size, position);
        }

        private Vector2 ConvertScreenToWorldPoint(Vector3 screenPosition)
        {
            // Assigning the Vector3 result to a Vector2 drops z, keeping x and y.
            return context.Camera.ScreenToWorldPoint(screenPosition);
        }

        private List<Visual> FindTouchedVisuals(Vector3 worldPosition)
        {
            this.touchedVisuals.Clear();
            for (int x = 0; x < this.context.EntityManager.VisualEntities.Count; x++)
            {
                // Entries that are not Visual become null and are passed to VisualFilter as such.
                var visual = this.context.EntityManager.VisualEntities[x] as Visual;
                // VisualFilter must be set whenever VisualTouchAction is, because it is called
                // here without a null check.
                if (VisualFilter(visual))
                {
                    bool touched = this.VisualTouchedQuery(visual, worldPosition);
                    if (touched)
                    {
                        this.touchedVisuals.Add(visual);
                    }
                }
            }

            if (this.VisualSorter != null)
            {
                this.VisualSorter(this.touchedVisuals);
            }
            return this.touchedVisuals;
        }
    }   
}
