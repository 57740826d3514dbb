/*
 * Window view for the event screen: holds the detail content area, the horizontally scrolling menu
 * of event buttons and the ribbon with a timer used when there is a single event.
 */
using System;
using System.Linq;
using Lib.Ui;
using Lib.Ui.Comp;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

namespace App.Ui
{
    public class EventInfoView : Window
    {
        public CButton BtnBack;
        [SerializeField] private RectTransform pnlContent;

		[SerializeField] private GameObject pnlEventButtons;
		[SerializeField] private GameObject pnlTimeRibbon;
        [SerializeField] private RectTransform eventButtonsContent;
        [SerializeField] private ScrollRect menuScrollRect;
        
        [SerializeField] private TextMeshProUGUI lblTimer;

        protected override void Awake()
		{
			base.Awake();
			// The ribbon stays hidden until SetOneEventMode is called.
			pnlTimeRibbon.SetActive(false);
		}

        public void AddEvent(GameObject item)
        {
			var itemRectTransform = item.GetComponent<RectTransform>();

			// The detail item is reparented and stretched to fill pnlContent by zeroing its
			// offsets, with unit scale.
			itemRectTransform.SetParent(pnlContent);
			itemRectTransform.localScale = Vector3.one;
			itemRectTransform.localPosition = Vector3.zero;
			itemRectTransform.offsetMax = Vector3.zero;
			itemRectTransform.offsetMin = Vector3.zero;
        }

        public EventButtonController AddEventButton(GameObject item)
        {
            // Each button is instantiated under eventButtonsContent, and its EventButtonController
            // is returned.
            return Instantiate<GameObject>(item, eventButtonsContent).GetComponent<EventButtonController>();
		}

		public void ScrollContent(string eventName)
		{
            RectTransform btn = eventButtonsContent.FindChild(eventName) as RectTransform;
			if(btn != null)
			{
				// Forcing a canvas update makes layout positions current before they are read.
				Canvas.ForceUpdateCanvases();

				var btnPos = btn.localPosition + btn.parent.localPosition;
				var contentSize = eventButtonsContent.sizeDelta;

				// Offset is the button's absolute x minus half the width of its parent's parent,
				// so the button ends up near the middle; e.g. x 900 with width 800 gives 500,
				// which with content width 2000 becomes 0.25 below, clamped to 0..1.
				var offsetPos = (Math.Abs(btnPos.x) - (btn.transform.parent.parent as RectTransform).rect.width * 0.5f);

                var newX = offsetPos / contentSize.x;
                var constNormPosX = Math.Max(Math.Min(1, newX), 0);
                menuScrollRect.horizontalNormalizedPosition = constNormPosX;
			}
		}

        public void SetOneEventMode(bool showTimer)
        {
            pnlEventButtons.SetActive(false);
            pnlTimeRibbon.SetActive(true);
            // The timer's parent container is shown or hidden as a whole.
            lblTimer.transform.parent.gameObject.SetActive(showTimer);
        }

        public void SetRemainingTime(string time)
        {
            lblTimer.text = time;
        }
    }
}
