/*
 * Shows a row of page dots, one per tier, under a panel transform, and keeps the row pinned
 * relative to the bottom of the main camera's orthographic view. Set resizes the row by cloning or
 * destroying child dots, realigns it, and then marks the current tier's dot. LateUpdate
 * repositions the row after the camera has moved.
 */
namespace Map
{
    using Lib.Vis;
    using UnityEngine;

    [ExecuteInEditMode]
    public class PageCounterMapView : MonoBehaviour, IPagerCounterView
    {
        [SerializeField] private Transform panelTr;
        [SerializeField] private HorizontalAligner aligner;
        [SerializeField] private bool useRelativeBottomPosition = false;
        [SerializeField] private bool useAbsoluteBottomPosition = false;
        [SerializeField] private float relativePositionToCameraBottom;
        [SerializeField] private float absolutePositionToCameraBottom;

        private Camera mainCamera;

        private void Awake()
        {
            this.mainCamera = Camera.main;
        }

        public void Set(int currentLeague, int currentTier, int maxTiers)
        {
            // With one tier or none no pager is needed, so the whole object is hidden.
            if (maxTiers > 1)
            {
                this.gameObject.SetActive(true);
                if (maxTiers != this.CurrentDotCount())
                {
                    this.Init(maxTiers);
                }

                this.ActualizeDotState(currentTier, maxTiers);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        private void Init(int maxTiers)
        {
            // Dots are added or removed at the end of the panel until the child count equals
            // maxTiers, and then the aligner lays the row out again.
            if (maxTiers > this.panelTr.childCount)
            {
                int dotsToAdd = maxTiers - this.CurrentDotCount();
                for (int i = 0; i < dotsToAdd; ++i)
                {
                    this.AddDot();
                }
            }
            else if (this.panelTr.childCount > maxTiers)
            {
                int dotsToRemove = this.CurrentDotCount() - maxTiers;
                for (int i = 0; i < dotsToRemove; ++i)
                {
                    this.RemoveDot();
                }
            }

            this.aligner.InitFromTransform(this.panelTr);
        }

        private void LateUpdate()
        {
            if (this.useRelativeBottomPosition)
            {
                // Relative mode wins when both flags are set.
                this.SetRelativePositionToCameraBottom(relativePositionToCameraBottom);
            }
            else if (this.useAbsoluteBottomPosition)
            {
                this.SetAbsolutePositionToCameraBottom(absolutePositionToCameraBottom);
            }
        }

        private float GetRelativePositionToCameraBottom()
        {
            float cameraHeight = this.mainCamera.orthographicSize*2;
            float localBottomPosition = transform.position.y + this.mainCamera.orthographicSize;
            return localBottomPosition/cameraHeight;
        }

        private float GetAbsolutePositionToCameraBottom()
        {
            return transform.position.y + this.mainCamera.orthographicSize;
        }

        private void SetRelativePositionToCameraBottom(float relativePosition01)
        {
            Vector3 position = this.transform.position;
            // Sets the position to the bottom of the view plus a fraction of its height. With
            // camera y 0, orthographicSize 5 and fraction 0.1, this gives -5 + 10 × 0.1 = -4.
            position.y = this.mainCamera.transform.position.y - this.mainCamera.orthographicSize
                               + this.mainCamera.orthographicSize*2*relativePosition01;
            this.transform.position = position;
        }

        private void SetAbsolutePositionToCameraBottom(float absolutePosition)
        {
            Vector3 position = this.transform.position;
            // Sets the position to the bottom of the view plus an offset in world units. With
            // camera y 0, size 5 and offset 0.5, this gives -4.5.
            position.y = this.mainCamera.transform.position.y - this.mainCamera.orthographicSize + absolutePosition;
            this.transform.position = position;
        }

        private void ActualizeDotState(int currentTier, int maxTiers)
        {
            for (int i = 0; i < this.CurrentDotCount(); ++i)
            {
                GameObject dot = this.GetDotAt(i);

                // Each dot must have descendants named Locked and Actual.
                dot.FindDeep("Locked").gameObject.SetActive(false);

                // Tiers are one-based and dots are zero-based, so tier 2 lights the dot at index
                // 1.
                bool isCurrent = currentTier == i + 1;
                dot.FindDeep("Actual").gameObject.SetActive(isCurrent);
            }
        }

        private GameObject GetDotAt(int index)
        {
            return this.panelTr.GetChild(index).gameObject;
        }

        private int CurrentDotCount()
        {
            return this.panelTr.childCount;
        }

        private GameObject AddDot()
        {
            // The first dot serves as the template, so the panel must keep at least one child.
            GameObject firstTemplate = this.GetDotAt(0);
            GameObject instance = Instantiate(firstTemplate);
            instance.transform.position = firstTemplate.transform.position;
            instance.transform.SetParent(this.panelTr);
            instance.transform.SetAsLastSibling();
            instance.transform.localScale = Vector3.one;
            return instance;
        }

        private void RemoveDot()
        {
            int childrenCount = this.CurrentDotCount();
            int lastIndex = childrenCount - 1;
            GameObject destroyedDot = this.GetDotAt(lastIndex);
            // Destroy is deferred to the end of the frame. Unparenting first lowers the child
            // count at once, so the next pass of Init's loop picks a different last dot.
            destroyedDot.transform.SetParent(null);
            Destroy(destroyedDot);
        }
    }
}
