/*
 * On Awake, in edit mode too, puts this canvas in the nearest ancestor canvas's sorting layer, at
 * that canvas's order plus SortingOrderOffset. Later changes to the offset take effect only when
 * InitCanvases runs again.
 */
using UnityEngine;

namespace Lib.Vis {
    [RequireComponent(typeof (Canvas))]
    [ExecuteInEditMode]
    public class RelativeParentCanvasOrder : MonoBehaviour {
        private Canvas parentCanvas;
        private Canvas canvas;

        public int SortingOrderOffset;

        void Awake () {
            this.InitCanvases();     
        }

        public void InitCanvases () {
            this.canvas = this.GetComponent<Canvas>();
            // Starting from the parent keeps this object's own Canvas out of the search; with no
            // ancestor canvas, nothing is changed.
            this.parentCanvas = this.transform.parent.gameObject.GetComponentInParent<Canvas>();
            if (this.parentCanvas != null) {
                this.canvas.overrideSorting = true;
                this.canvas.sortingLayerID = this.parentCanvas.sortingLayerID;
                this.canvas.sortingOrder = this.parentCanvas.sortingOrder + this.SortingOrderOffset;
                Debug.Log( string.Format( "RelativeParentCanvasOrder: SortingLayer {0} set with Sorting Order{1}", this.canvas.sortingLayerName, this.canvas.sortingOrder ) );
            }
        }
    }
}
