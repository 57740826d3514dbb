/*
 * Receives UI drops and takes over the object that a DragComponent is carrying. On a drop it first
 * claims that object, removing its IgnoreRaycast and clearing the drag's reference, and then runs
 * DropAction with the raw pointer data. Only if an object was claimed does it send a UiDrop event
 * named after this GameObject. It then either runs CustomDropAction or reparents the object under
 * this transform. The pointer enter and exit handlers do nothing.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;
using Lib.Ui.Evt;

namespace Lib.Ui
{
    public class DropComponent : Core.MonoBehaviourGod, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Action<DropComponent, PointerEventData> DropAction;
        public Action<DropComponent, GameObject, DragComponent> CustomDropAction;      

        #region IDropHandler implementation

        public void OnDrop(PointerEventData data)
        {
            DragComponent dragComponent;
            // Adoption comes before the callbacks, so DropAction already sees the DragComponent's
            // DraggedObject as null.
            GameObject draggedGameObject = AdoptDraggedGameObject(data, out dragComponent);
            if (DropAction != null)
            {
                DropAction(this, data);
            }
            if (draggedGameObject != null)
            {
                new Lib.Ui.Evt.Event(Types.UiDrop, gameObject.name).Send();
                // A CustomDropAction replaces the default reparenting entirely, so the callback
                // must place the object itself.
                if (CustomDropAction != null)
                {
                    CustomDropAction(this, draggedGameObject, dragComponent);
                }
                else
                {
                    OnDefaultDrop(draggedGameObject);
                }
            }
        }

        #endregion

        #region IPointerEnterHandler implementation

        public void OnPointerEnter(PointerEventData data)
        {
        }

        #endregion

        #region IPointerExitHandler implementation

        public void OnPointerExit(PointerEventData data)
        {
        }

        #endregion

        private void OnDefaultDrop(GameObject gameObject)
        {
            // SetParent with one argument keeps the object's world position.
            gameObject.GetComponent<RectTransform>().SetParent(transform);
        }

        private GameObject AdoptDraggedGameObject(PointerEventData data, out DragComponent dragComponent)
        {
            // The DragComponent is read from the object where the drag began; without one, nothing
            // is adopted and null is returned.
            dragComponent = data.pointerDrag.GetComponent<DragComponent>();
            var dragedGameObject = (GameObject) null;
            if (dragComponent != null)
            {
                dragedGameObject = dragComponent.DraggedObject;
                if (dragedGameObject != null)
                {
                    // Removing IgnoreRaycast lets the dropped object receive raycasts again.
                    // Destroy takes effect at the end of the frame.
                    Destroy(dragedGameObject.GetComponent<IgnoreRaycast>());
                }
                // Cleared even when it was already null, so after a drop the DragComponent no
                // longer references the object.
                dragComponent.DraggedObject = null;
            }
            return dragedGameObject;
        }
    }
}
