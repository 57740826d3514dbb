/*
 * Arena window view that holds the close button, arena name and image, and the containers for
 * ranks and fight logs. Init stretches the window over its parent and sets its local z to 1. The
 * helpers parent items into those containers, optionally at a given sibling position, and destroy
 * items.
 */
using Lib.Ui.Comp;
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Evt;

namespace App.Ui
{
	public class ArenaContentView : Window
	{
        #region Public fields

        [Space(5)]
        public CButton CloseBtn;
        public Image ArenaImage;
        public Text ArenaNameTxt;

        [Space(5)]
        public Transform RanksContentTr;
        public Transform FightsContentTr;
        public GameObject LeaderboardNetLoading;
        
        #endregion

		#region Window
		public override void Init(object param)
        {
            // The param is not used; the window is stretched, then pushed to local z 1.
            MakeFullscreen();
            var lp = transform.localPosition;
            lp.z = 1f; 
            transform.localPosition = lp;
        }

        /// <summary>
        /// Anchors spanning 0 to 1 with zero offsets make the window fill its parent rectangle.
        /// </summary>
        public void MakeFullscreen()
        {
            (transform as RectTransform).localPosition = Vector3.zero;
            (transform as RectTransform).localScale = Vector3.one;
            (transform as RectTransform).anchorMax = Vector3.one;
            (transform as RectTransform).anchorMin = Vector3.zero;
            (transform as RectTransform).offsetMin = Vector3.zero;
            (transform as RectTransform).offsetMax = Vector3.zero;

        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// With index -1 the item keeps the position SetParent gives it, which is last among its
        /// siblings.
        /// </summary>
        public void AddFightLogItemToList(ArenaBattleLogController item, int index = -1)
        {
            item.transform.SetParent(FightsContentTr);
            item.transform.localScale = Vector3.one;
            if (index != -1)
            {
                item.transform.SetSiblingIndex(index);
            }
        }

        public void AddLeaderboardItemToList(ArenaLeaderboardItem item, bool select, int index = -1)
        {
            item.transform.SetParent(RanksContentTr);
            item.transform.localScale = Vector3.one;
            if (index != -1) 
            {
                item.transform.SetSiblingIndex(index);
            }
            // The 0-based sibling index after placement drives the row's sprite and color, and z
            // is reset to 0 so the row sits on the canvas plane.
            item.SetPositionVisual(item.transform.GetSiblingIndex(), select);
            item.gameObject.SetActive(true);

            var lp = item.transform.localPosition;
            lp.z = 0;
            item.transform.localPosition = lp;
        }

        public void ClearLeaderboards()
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink while
            // this loop runs.
            for (int i = 0; i < RanksContentTr.childCount; i++)
            {
                GameObject.Destroy(RanksContentTr.GetChild(i).gameObject);
            }
        }

        public void ClearFightLogs(int fromIndex, int count)
        {
            // count acts as an exclusive end index, not a number of items.
            for (int i = fromIndex; i < count; i++)
            {
                GameObject.Destroy(FightsContentTr.GetChild(i).gameObject);
            }
        }
        #endregion
    }
}
