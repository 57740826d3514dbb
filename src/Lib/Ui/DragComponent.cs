using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lib.Ui
{
    /// <summary>
    /// Lets its object be dragged to a DropComponent: while dragged it follows the pointer and
    /// ignores raycasts, so the drop target under it gets the drop.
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
        /// The object being dragged; a DropComponent takes it over and clears this.
        /// </summary>
        public GameObject DraggedObject { get; set; }

        private Transform startParent;

        public void OnBeginDrag(PointerEventData data)
        {
            if (UseDragRestriction && Mathf.Abs(data.delta.x) > Mathf.Abs(data.delta.y))
                return;

            DraggedObject = gameObject;
            startParent = transform.parent;
            gameObject.AddComponent<IgnoreRaycast>();
            if (BeginDragAction != null)
                BeginDragAction(this, data);
        }

        public void OnDrag(PointerEventData data)
        {
            if (DraggedObject == null)
                return;

            transform.position = data.position;
            if (DragAction != null)
                DragAction(this, data);
        }

        /// <summary>
        /// A drag that no DropComponent took over goes back to where it started.
        /// </summary>
        public void OnEndDrag(PointerEventData data)
        {
            if (DraggedObject != null)
            {
                Destroy(DraggedObject.GetComponent<IgnoreRaycast>());
                transform.SetParent(startParent);
                DraggedObject = null;
            }
            if (EndDragAction != null)
                EndDragAction(this, data);
        }
    }
}
