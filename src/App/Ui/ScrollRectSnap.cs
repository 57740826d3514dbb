using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Lib.Vis;

namespace App.Ui
{
    /// <summary>
    /// Snaps a horizontal scroll list to its center marker. Each frame it measures the x distance
    /// from the center to every child and scales the children by a curve of that distance. It then
    /// moves the container part of the way toward either a requested item or the nearest item, the
    /// latter only while no drag is under way. Drag events switch snapping off and on. Init must
    /// run before the first Update, because Update reads the item list.
    /// </summary>
    public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    { 
        /// <summary>
        /// Distance in world x units under which centering on an item counts as done.
        /// </summary>
        private const float centerTreshold = 0.01f;

        [SerializeField]
        private ScrollRect rect;
        [SerializeField]
        private RectTransform center;
        [SerializeField]
        private float snapSpeed = 10;
        [SerializeField]
        private RectTransform container;
        [SerializeField]
        private AnimCurve scaleCurve;

        private List<RectTransform> items;
        private bool dragging;

        [SerializeField]
        private float[] distances;
        private Transform transformToCenterOn;
        private Action finishAction;
        /// <summary>
        /// Signed distance of the item closest to the center, chosen by absolute value.
        /// </summary>
        private float minDistance;

        public void Init()
        {
            items = new List<RectTransform>(container.childCount);
            distances = new float[container.childCount];

            for (int i = 0; i < container.childCount; i++)
            {
                items.Add(container.GetChild(i) as RectTransform);
            }
        }

        public void StartDragging()
        {
            dragging = true;
        }

        public void StopDragging()
        {
            dragging = false;
        }   

        public void CenterToItem(Transform item, Action onFinish)
        {
            transformToCenterOn = item;
            finishAction = onFinish;
        }

        void Update()
        {
            UpdateDistances();
            UpdateScales();

            // A requested item overrides normal snapping until it is reached.
            if (IsCenteringToItem())
            {
                UpdateCentering();
            }
            else
            {
                UpdateSnapping();      
            }
        }

        private void UpdateDistances()
        {
            minDistance = float.MaxValue;

            for (int i = 0; i < items.Count; i++)
            {
                distances[i] = center.position.x - items[i].position.x;

                // Items are compared by absolute value but the sign is kept. For example, -3 beats
                // 5, and minDistance becomes -3.
                if (Mathf.Abs(distances[i]) < Mathf.Abs(minDistance))
                {
                    minDistance = distances[i];
                }
            }
        }

        private void UpdateSnapping()
        {
            if (!dragging)
            {
                LerpToItem(minDistance);
            }
        }

        private void UpdateScales()
        {
            if (scaleCurve != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    Vector3 itemScale = items[i].localScale;

                    // The curve maps absolute distance to a uniform x and y scale, and z is left
                    // unchanged.
                    itemScale.x = scaleCurve.Curve.Evaluate(Mathf.Abs(distances[i]));
                    itemScale.y = itemScale.x;

                    items[i].localScale = itemScale;
                }
            }
        }

        private void UpdateCentering()
        {
            float distance = center.position.x - transformToCenterOn.position.x;
            LerpToItem(distance);

            // On arrival the request is cleared before the callback runs, so normal snapping
            // resumes on the next frame.
            if (Math.Abs(distance) < centerTreshold)
            {
                transformToCenterOn = null;

                if (finishAction != null)
                {
                    finishAction();
                }
            }
        }

        private void LerpToItem(float distance)
        {
            // Moves a frame-rate scaled fraction of the gap. With distance 100, deltaTime 0.016
            // and speed 10, the container moves 16 units. The gap only shrinks and never closes
            // exactly, which is why centering uses a threshold.
            float smoothDist = Mathf.Lerp(0, distance, Time.deltaTime * snapSpeed);
            Vector3 newPos = container.position;
            // The distance is center minus item, so adding it moves the item toward the center.
            newPos.x += smoothDist;
            container.position = newPos;
        }

        private bool IsCenteringToItem()
        {
            return transformToCenterOn != null;            
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            StartDragging();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            StopDragging();
        }
    }
}
