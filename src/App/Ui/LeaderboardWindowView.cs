/*
 * Full-screen leaderboard view that parents league rows into its container, binds one click action
 * per button and wraps the vertical ScrollRect. Scroll positions are normalized, with 0 at the
 * bottom and 1 at the top, and ScrollTo clamps every value it writes into that range.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Lib.Ui;
using Lib.Ui.Comp;

using App.Vis;


namespace App.Ui
{
    public class LeaderboardWindowView : Lib.Ui.Window
    {
        [SerializeField]
        private Transform container = null;

        [SerializeField]
        private CButton back = null;

        [SerializeField]
        private CButton inviteFriends = null;

        [SerializeField]
        private CButton syncPvp = null;

        [SerializeField]
        private CButton profileButton = null;

        public ScrollRect scrollRect;

        public override void Init(object param)
        {
            this.MakeFullscreen();
        }

        /// <summary>
        /// SetParent appends each league in turn, so the list order becomes the sibling order.
        /// </summary>
        public void AddLeagues(List<LeagueController> leagues)
        {
            leagues.ForEach(x => x.transform.SetParent(container));
        }

        public void SetBackAction(System.Action action)
        {
            // Clearing the listeners first makes each call replace the previous action rather than
            // add another; the other Set...Action methods work the same way.
            back.onClick.RemoveAllListeners();
            back.onClick.AddListener(() => action.Invoke());
        }

        public void SetInviteAction(System.Action action)
        {
            inviteFriends.onClick.RemoveAllListeners();
            inviteFriends.onClick.AddListener(() => action.Invoke());
        }

        public void SetInviteVisible(bool visible)
        {
            inviteFriends.gameObject.SetActive(visible);
        }

        public void SetSyncPvpAction(System.Action action)
        {
            syncPvp.onClick.RemoveAllListeners();
            syncPvp.onClick.AddListener(() => action.Invoke());
        }

        public void SetSyncPvpVisible(bool visible)
        {
            syncPvp.gameObject.SetActive(visible);
        }

        public void SetProfileAction(System.Action action)
        {
            profileButton.onClick.RemoveAllListeners();
            profileButton.onClick.AddListener(() => action.Invoke());
        }

        public void ScrollToFirstLeague()
        {
            // 0 is the bottom end of the vertical scroll range.
            scrollRect.verticalNormalizedPosition = 0f;
        }

        public float GetScrollOffset()
        {
            return scrollRect.verticalNormalizedPosition;
        }

        public void ScrollTo(float offset01)
        {
            // Offsets computed by the controller can fall outside 0..1: 1.3 becomes 1 and -0.2
            // becomes 0.
            offset01 = Math.Max(Math.Min(1.0f, offset01), 0.0f);
            scrollRect.verticalNormalizedPosition = offset01;
        }

        public Vector2 GetContainerSize()
        {
            // sizeDelta matches the container's real size only when its anchors do not stretch;
            // the controller divides by its y value.
            return ((RectTransform)container).sizeDelta;
        }
    }
}
