using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lib.Ui
{
    /// <summary>
    /// Lets its object be dragged to a DropComponent: while dragged a copy of it follows the pointer
    /// and ignores raycasts, so the drop target under it gets the drop; the object stays in place.
    /// </summary>
    public class DragComponent : Core.MonoBehaviourGod, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Action<DragComponent, PointerEventData> BeginDragAction;
        public Action<DragComponent, PointerEventData> DragAction;
        public Action<DragComponent, PointerEventData> EndDragAction;

        /// <summary>
        /// With the restriction a drag starts only when the pointer moves more vertically than
        /// horizontally.
        /// </summary>
        public bool UseDragRestriction;

        /// <summary>
        /// The copy being dragged; a DropComponent takes it over and clears this.
        /// </summary>
        public GameObject DraggedObject { get; set; }

        public void OnBeginDrag(PointerEventData data)
        {
            if (UseDragRestriction && Mathf.Abs(data.delta.x) > Mathf.Abs(data.delta.y))
                return;

            DraggedObject = Instantiate(gameObject, transform.root, true);
            DraggedObject.AddComponent<IgnoreRaycast>();
            if (BeginDragAction != null)
                BeginDragAction(this, data);
        }

        public void OnDrag(PointerEventData data)
        {
            if (DraggedObject == null)
                return;

            DraggedObject.transform.position = data.position;
            if (DragAction != null)
                DragAction(this, data);
        }

        /// <summary>
        /// The copy of a drag that no DropComponent took over is destroyed.
        /// </summary>
        public void OnEndDrag(PointerEventData data)
        {
            if (DraggedObject != null)
            {
                Destroy(DraggedObject);
                DraggedObject = null;
            }
            if (EndDragAction != null)
                EndDragAction(this, data);
        }
    }
}
