/*
 * Keeps a particle system drawn relative to a canvas. InitSortingOrder copies the chosen canvas's
 * sorting layer and order as a base. Update, which also runs in edit mode, then sets the
 * renderer's order to that base plus the rounded offset on every frame.
 */
using UnityEngine;

namespace Lib.Vis
{
    [RequireComponent(typeof (ParticleSystemRenderer))]
    [ExecuteInEditMode]
    public class CanvasParticleSorting : MonoBehaviour
    {
        public bool RelativeToParentCanvas;
        public Canvas CustomRelativeCanvas;
        public float SortingOrderOffset;

        private ParticleSystemRenderer psRen;
        private int originalSortingOrder;

        private ParticleSystemRenderer PsRen
        {
            get
            {
                if (psRen == null)
                    psRen = GetComponent<ParticleSystemRenderer>();

                return psRen;
            }
        }

        void Start()
        {
            InitSortingOrder();
        }

        public void InitSortingOrder()
        {
            Canvas c = null;
            if (this.RelativeToParentCanvas)
            {
                // The search starts at the parent, so this object is skipped; if no canvas is
                // found, the base keeps its previous value, which is 0 at first.
                c = transform.parent.gameObject.GetComponentInParent<Canvas>();
            }
            else
            {
                c = this.CustomRelativeCanvas;
            }

            if (c != null)
            {
                this.PsRen.sortingLayerID = c.sortingLayerID;
                this.originalSortingOrder = c.sortingOrder;
            }
        }

        void Update()
        {
            this.PsRen.sortingOrder = this.originalSortingOrder + Round(this.SortingOrderOffset);
        }

        private static int Round(float value)
        {
            // Rounds halves upward: 1.5 gives 2, and -1.5 gives -1.
            return (int) Mathf.Floor(value + 0.5f);
        }
    }
}
