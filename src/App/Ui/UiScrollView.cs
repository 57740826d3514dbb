/*
 * Manages the children of a scroll view's content so that only items near the viewport hold loaded
 * resources. Init resets the scroll position and marks the layout dirty. The next LateUpdate then
 * runs Layout, which records every child and its visibility in ContentChildren, shows or loads the
 * visible items, sets scrollbar visibility and raises OnLayoutFinished. After that, Update
 * rechecks each recorded item every frame and calls Show, Load or Release only when an item's
 * visibility changes. Items use BaseScrollItemView when they have one, and PanelItem otherwise.
 */
using System.Collections.Generic;
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class UiScrollView : MonoBehaviour
    {
        #region Members

        public System.Action OnLayoutFinished;

        /// <summary>
        /// Margin, counted in item widths or heights, added on each side of the viewport so that
        /// items just outside it count as visible and are loaded before they scroll in.
        /// </summary>
        [SerializeField] private int itemsCountOvervisibility;

        private bool layoutDirty;
        private Vector3[] scrollRectCorners;
        private Vector3[] itemRectCorners;

        #endregion

        #region Properties

        /// <summary>
        /// Mirrors the content's children as of the last Layout: each entry pairs a child with
        /// whether it was last seen as visible.
        /// </summary>
        public List<KeyValuePair<GameObject, bool>> ContentChildren { get; private set; }

        public ScrollRect ScrollRect { get; private set; }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            ContentChildren = new List<KeyValuePair<GameObject, bool>>();

            ScrollRect = GetComponentInParent<ScrollRect>();
            scrollRectCorners = new Vector3[4];
            itemRectCorners = new Vector3[4];
        }

        #endregion

        #region Public

        /// <summary>
        /// Only reparents the item; it joins ContentChildren when a later Init or Refresh triggers
        /// Layout.
        /// </summary>
        public void AddItem(GameObject item, bool asFirstSibling = false)
        {
            RectTransform rect = item.GetComponent<RectTransform>();
            rect.SetParent(transform);
            rect.localScale = Vector3.one;
            if (asFirstSibling)
            {
                rect.SetAsFirstSibling();
            }
        }

        public void RemoveItem(GameObject item)
        {
            // Removes the entry before destroying the object. Refresh then releases every panel
            // and rebuilds the list on the next LateUpdate.
            ContentChildren.RemoveAt(ContentChildren.FindIndex(x => x.Key == item));
            Destroy(item);

            Refresh();
        }

        /// <summary>
        /// Scrolls to the left edge horizontally and the top vertically, then defers the layout to
        /// the next LateUpdate.
        /// </summary>
        public void Init()
        {
            ScrollRect.horizontalNormalizedPosition = 0.0f;
            ScrollRect.verticalNormalizedPosition = 1.0f;
            layoutDirty = true;
        }

        public void Refresh()
        {
            // Release resources for inner unit panels
            ReleaseAll();

            // Re-initialise
            Init();
        }

        public GameObject GetItemAt(int index)
        {
            return ContentChildren[index].Key;
        }

        private void Layout()
        {
            // Rebuilt from scratch each time, so entries follow the current child order and
            // GetItemAt indexes match sibling indexes at that moment.
            ContentChildren.Clear();
            for (var index = 0; index < transform.childCount; index++)
            {
                var itemRect = transform.GetChild(index) as RectTransform;

                BaseScrollItemView scrollItemView = itemRect.GetComponent<BaseScrollItemView>();
                bool visible = IsItemVisible(itemRect);
                if (scrollItemView != null)
                {
                    scrollItemView.Show(visible);
                }
                else
                {
                    // Inactive children without a scroll item view are recorded but not loaded.
                    if(visible && itemRect.gameObject.activeSelf)
                    {
                        itemRect.GetComponent<PanelItem>().Load();
                    }
                }

                // Save the item info
                ContentChildren.Add(new KeyValuePair<GameObject, bool>(itemRect.gameObject, visible));
            }

            // Check if any scrollbar is needed
            RectTransform contentRect = ScrollRect.transform as RectTransform;
            // The vertical scrollbar is checked only when there is no horizontal one. A scrollbar
            // is shown when the content is larger than the viewport in its direction.
            if (ScrollRect.horizontalScrollbar != null)
            {
                ScrollRect.horizontalScrollbar.gameObject.SetActive(ScrollRect.content.rect.width > contentRect.rect.width);
            }
            else if (ScrollRect.verticalScrollbar != null)
            {
                ScrollRect.verticalScrollbar.gameObject.SetActive(ScrollRect.content.rect.height > contentRect.rect.height);
            }

            // Let others know that the layout recalculation has finished
            if (OnLayoutFinished != null)
            {
                OnLayoutFinished();
            }
        }

        private void SetItemVisible(int index, bool visible)
        {
            KeyValuePair<GameObject, bool> item = ContentChildren[index];
            // Acting only on a change keeps Load and Release from running every frame for items
            // whose visibility stays the same.
            if (item.Value != visible)
            {
                BaseScrollItemView scrollItemView = item.Key.GetComponent<BaseScrollItemView>();
                if (scrollItemView != null)
                {
                    scrollItemView.Show(visible);
                }
                else
                {
                    // Load or release unit panel resources
                    if (visible)
                    {
                        item.Key.GetComponent<PanelItem>().Load();
                    }
                    else
                    {
                        item.Key.GetComponent<PanelItem>().Release();
                    }
                }

                ContentChildren[index] = new KeyValuePair<GameObject, bool>(item.Key, visible);
            }
        }

        private void Update()
        {
            // Skipped while a layout is pending, since ContentChildren may not match the children
            // yet.
            if (layoutDirty)
            {
                return;
            }

            // Check every frame the visibility of the scrollable content
            for (int index = 0; index < ContentChildren.Count; index++)
            {
                RectTransform itemRect = ContentChildren[index].Key.GetComponent<RectTransform>();
                bool visible = IsItemVisible(itemRect);
                SetItemVisible(index, visible);
            }
        }

        private void LateUpdate()
        {
            if (layoutDirty)
            {
                Layout();
                layoutDirty = false;
            }
        }

        private void ReleaseAll()
        {
            for (var index = 0; index < transform.childCount; index++)
            {
                RectTransform itemRect = transform.GetChild(index) as RectTransform;
                PanelItem panelItem = itemRect.GetComponent<PanelItem>();
                if (panelItem != null)
                {
                    panelItem.Release();
                }
            }
        }

        #endregion

        #region Private

        private bool IsItemVisible(RectTransform itemRect)
        {
            RectTransform contentRect = ScrollRect.transform as RectTransform;
            itemRect.GetWorldCorners(itemRectCorners);
            contentRect.GetWorldCorners(scrollRectCorners);

            // Example: with itemsCountOvervisibility 1 and items 100 wide, the band extends 100
            // units past the viewport's left and right edges; with 0 it is exactly the viewport.
            float minX = scrollRectCorners[0].x - itemsCountOvervisibility * (itemRectCorners[3].x - itemRectCorners[0].x);
            float maxX = scrollRectCorners[3].x + itemsCountOvervisibility * (itemRectCorners[3].x - itemRectCorners[0].x);
            float minY = scrollRectCorners[0].y - itemsCountOvervisibility * (itemRectCorners[1].y - itemRectCorners[0].y);
            float maxY = scrollRectCorners[1].y + itemsCountOvervisibility * (itemRectCorners[1].y - itemRectCorners[0].y);

            // An item counts as visible when its box overlaps the widened band on both axes; it is
            // hidden only when it lies fully to the left, right, above or below.
            bool visible = !(itemRectCorners[2].x < minX ||
                             itemRectCorners[1].x > maxX ||
                             itemRectCorners[0].y > maxY ||
                             itemRectCorners[1].y < minY);

            return visible;
        }

        #endregion
    }
}
