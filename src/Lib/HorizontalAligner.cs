/*
 * Lays out a tracked list of GameObjects in a single row along local x, spacing them by the width
 * of their BoxCollider2D plus HorizontalGap. The add, remove and clear calls only mark the layout
 * dirty, and LateUpdate recomputes positions once, so several changes in one frame cost a single
 * pass. DoLayout picks a start x from Align using TotalSize, then walks the list in insertion
 * order, placing each child's center half its width past a running cursor. Awake creates the list,
 * so it must run before any add or clear call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lib
{
    namespace Vis
    {

        /// <summary>
        /// Aligns children with a BoxCollider2D horizontally.
        /// Computes the new position of all children on the layout change.
        /// </summary>
        public class HorizontalAligner : MonoBehaviour {

            public enum Alignment
            {
                Left,
                Center,
                Right,
            }

            /// <summary>
            /// Added once between each pair of neighbours, and counted (Count - 1) times in
            /// TotalSize. VerticalGap only feeds the y of TotalSize, which DoLayout never reads.
            /// </summary>
            public float HorizontalGap;
            public float VerticalGap;
            public Alignment Align;

            private List<GameObject> children;

            /// <summary>
            /// Set by every mutation, even one that changes nothing, and cleared in LateUpdate
            /// after DoLayout runs.
            /// </summary>
            private bool dirtyLayout;

            void Awake()
            {
                children = new List<GameObject> ();
            }

            /// <summary>
            /// Replaces the tracked list with the direct children of the given transform, in
            /// sibling order. The parameter hides the component's own transform, and nothing is
            /// reparented.
            /// </summary>
            public void InitFromTransform(Transform transform)
            {
                Clear ();

                for (int i = 0; i < transform.childCount; ++i)
                {
                    AddChildren (transform.GetChild (i).gameObject);
                }
            }

            public void AddChildren (GameObject go)
            {
                // A duplicate add is ignored, but it still schedules a relayout.
                if (!children.Contains (go))
                {
                    children.Add (go);
                }

                dirtyLayout = true;
            }

            /// <summary>
            /// Returns the same object it was given. Removing an object that isn't tracked still
            /// marks the layout dirty.
            /// </summary>
            public GameObject RemoveChildren (GameObject go)
            {
                children.Remove (go);

                dirtyLayout = true;

                return go;
            }

            public void Clear ()
            {
                children.Clear ();
                dirtyLayout = true;
            }



            private void DoLayout()
            {
                float startPositionX = 0;

                switch(Align)
                {
                case Alignment.Left:
                    startPositionX = 0;
                    break;

                case Alignment.Right:
                    // Right alignment starts at minus the full row width, so the row ends at local
                    // x = 0.
                    startPositionX = -TotalSize ().x;
                    break;

                case Alignment.Center:
                    // Centered example: two children 2 wide with a gap of 1 give a total of 5 and
                    // a start of -2.5. The centers land at -1.5 and 1.5, so the row spans -2.5 to
                    // 2.5.
                    startPositionX = -TotalSize ().x * 0.5f;
                    break;
                }


                for (int i = 0; i < children.Count; ++i)
                {
                    Vector2 size = children[i].GetComponent<BoxCollider2D>().size;

                    Vector3 childPosition = children[i].transform.localPosition;
                    // Only x is overwritten; y and z of each child's localPosition are kept.
                    childPosition.x = startPositionX + size.x * 0.5f;
                    children[i].transform.localPosition = childPosition;

                    startPositionX += size.x + HorizontalGap;
                }
            }

            private void LateUpdate ()
            {
                if (dirtyLayout)
                {
                    DoLayout ();
                    dirtyLayout = false;
                }
            }

            private Vector2 TotalSize ()
            {
                Vector2 totalSize = Vector2.zero;

                for (int i = 0; i < children.Count; ++i)
                {
                    BoxCollider2D box = children [i].GetComponent<BoxCollider2D> ();

                    if (box != null)
                    {
                        totalSize.x += box.size.x;
                        totalSize.y += box.size.y;
                    }
                }

                // For an empty list the gap term is negative (-HorizontalGap), but DoLayout then
                // has no child to place.
                return totalSize + new Vector2(
                    (children.Count - 1) * HorizontalGap, 
                    (children.Count - 1) * VerticalGap
                );
            }
        }

    }
}
