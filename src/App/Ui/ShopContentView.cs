/*
 * Holds the shop's scroll area and moves it. Categories are parented under the content panel.
 * ScrollContent jumps either to a normalized vertical position or to a named category child and
 * reports whether it moved. ScrollInTime tweens the content's y toward a category over a duration
 * with vertical dragging turned off. On completion it restores the earlier drag setting and
 * invokes the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ShopContentView : Lib.Ui.MainFrameMiddleView
    {
        [SerializeField] private RectTransform shopContentPanel;
        [SerializeField] private ScrollRect scrollPanel;

        /// <summary>
        /// Replaced by each ScrollInTime call that has a category, and invoked in
        /// OnTransitionComplete.
        /// </summary>
        public System.Action ScrollFinished;
        /// <summary>
        /// While true, the controller's pending scroll waits, so the content stays where it is.
        /// </summary>
        public bool HoldScrollPos;
        /// <summary>
        /// Saves scrollPanel.vertical when a tween starts, so OnTransitionComplete can restore it.
        /// </summary>
        bool verticalScrollHelper;

        public void AddCategory(GameObject categoryItem)
        {
            var rectT = categoryItem.GetComponent<RectTransform>();
            rectT.SetParent(this.shopContentPanel);
            // SetParent keeps the world transform, so the scale is reset to 1 to keep the prefab's
            // size inside the panel.
            rectT.localScale = Vector3.one;
        }

        public bool ScrollContent(float scrollOffset, string scrollCategory)
        {
            bool scrollPerformed = false;

            // -1 is the value for "no offset". A real offset wins over any category request.
            if (scrollOffset != -1f)
            {
                this.scrollPanel.verticalNormalizedPosition = scrollOffset;
                scrollPerformed = true;
            }
            else if (!string.IsNullOrEmpty(scrollCategory))
            {
                // Searches only the direct children of the panel, by the names ShopContentLoader
                // assigns to categories. When none matches, nothing moves and the method returns
                // false.
                var containerToScroll = this.shopContentPanel.FindChild(scrollCategory) as RectTransform;

                if (containerToScroll != null)
                {
                    // Both positions are taken in the scroll rect's local space, so their
                    // difference is the shift that brings the category to the content's origin.
                    var containerLocalPos = this.scrollPanel.transform.InverseTransformPoint(containerToScroll.position);

                    // subtract half width to have in center
                    containerLocalPos.x -= containerToScroll.rect.width / 2f;

                    var contentLocalPos = this.scrollPanel.transform.InverseTransformPoint(this.scrollPanel.content.position);

                    this.scrollPanel.content.anchoredPosition = contentLocalPos - containerLocalPos;
                    scrollPerformed = true;
                }
            }

            return scrollPerformed;
        }

        public void ScrollInTime(string scrollCategory, float duration, System.Action onFinished = null)
        {
            // With an empty category the method does nothing: the callback is not stored or
            // invoked, and dragging stays as it was.
            if (!string.IsNullOrEmpty(scrollCategory))
            {
                ScrollFinished = onFinished;

                // Saved before dragging is disabled, so the drag setting can be put back when the
                // tween ends.
                verticalScrollHelper = this.scrollPanel.vertical;
                this.scrollPanel.vertical = false;

                var containerToScroll = this.shopContentPanel.FindChild(scrollCategory) as RectTransform;

                if (containerToScroll != null)
                {
                    var containerLocalPos = this.scrollPanel.transform.InverseTransformPoint(containerToScroll.position);

                    // subtract half width to have in center
                    containerLocalPos.x -= containerToScroll.rect.width / 2f;

                    var contentLocalPos = this.scrollPanel.transform.InverseTransformPoint(this.scrollPanel.content.position);

                    // Only the vertical component is tweened. The content keeps its horizontal
                    // position during the transition.
                    var finalPos = contentLocalPos.y - containerLocalPos.y;

                    // Tweens from the content's current y to the target y, with an ease-out cubic
                    // curve.
                    LeanTween.value(this.gameObject, this.scrollPanel.content.anchoredPosition.y, finalPos, duration)
                        .setOnUpdate(OnTransitionUpdate)
                        .setOnComplete(OnTransitionComplete)
                        .setEase(LeanTweenType.easeOutCubic);
                }
                else
                {
                    // A missing category completes at once, restoring dragging and firing the
                    // callback as a finished tween would.
                    OnTransitionComplete();
                }
            }
        }

        /// <summary>
        /// During a tween, OnTransitionComplete later restores the saved value and overrides the
        /// value set here.
        /// </summary>
        public void EnableScroll(bool state)
        {
            this.scrollPanel.vertical = state;
        }

        void OnTransitionUpdate(float posY)
        {
            // Keeps x and replaces only y with the tweened value.
            this.scrollPanel.content.anchoredPosition = new Vector2(this.scrollPanel.content.anchoredPosition.x, posY);
        }

        void OnTransitionComplete()
        {
            this.scrollPanel.vertical = verticalScrollHelper;

            if (ScrollFinished != null)
            {
                ScrollFinished();
            }
        }
    }
}
