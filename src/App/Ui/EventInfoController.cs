/*
 * Runs the event info window. Init builds one button per event in GameEventsController, then waits
 * for banners to load. When the banner of the event to open first arrives, that button is
 * selected: selection loads the event's detail prefab once, reuses its EventInfoData for later
 * selections and saves the event as seen. Update keeps the selection frame on the active button,
 * ended events are dropped from the list and the window closes when none remain. With a single
 * event, the menu is replaced by a ribbon whose timer counts down the active event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib.Utils;

namespace App.Ui {
    public class EventInfoController : WindowController
    {
		[SerializeField] private GameObject netLoadingGo = null;
		[SerializeField] private GameObject eventButtonRes = null;
        [SerializeField] private RectTransform selected;

        private EventInfoView eventInfoView;
        private EventInfoData eventData;
        private int openEventId;
        private string language;
        private List<EventButtonController> eventButtons;
        private EventButtonController activeEventButton;
        /// <summary>
        /// True when there is exactly one event; it switches the view to the ribbon layout and is
        /// the only case in which OnTimeTick does anything.
        /// </summary>
        private bool isOneEventVersion;

        public override void Init(object param)
        {
            eventInfoView = View as EventInfoView;

            eventButtons = new List<EventButtonController>();
            
            var manager = Root.Instance.UiManager;
            manager.OnTimerTick += OnTimeTick;

            // An Int32.MaxValue result is handled in OnEventBannerLoaded by opening the first
            // button instead of a matching id.
            openEventId = Root.Instance.GameEventsController.GetUnseenEventId();

            language = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale);

            netLoadingGo.SetActive(true);
            // The selection frame stays hidden until a banner load selects a button.
            selected.gameObject.SetActive(false);
            
			CreateEventButtons();
			OnTimeTick();

            eventInfoView.BtnBack.BackKeyClick = true;
            eventInfoView.BtnBack.InjectUiContext(Context);
            eventInfoView.BtnBack.onClick.AddListener(() => { Context.WindowManager.CloseWindow(this.Name); });
        }

        private void LoadEvent(EventButtonController btnCntr)
        {
            // The first selection requests the detail prefab named by the message asynchronously;
            // after the prefab has arrived, every later selection reinitializes the same
            // EventInfoData with the new message and sprite.
            if(eventData == null)
            {
                Root.Instance.AsyncFactory.Ui
					.GetEventInfo(btnCntr.EventMsg.PrefabName, (go) =>
					{
						if (go != null)
						{
							eventInfoView.AddEvent(go);
							eventData = go.GetComponent<EventInfoData>();

							if (eventData != null)
							{
								eventData.Init(btnCntr.EventMsg, btnCntr.GetEventSprite(), Context);
							}
						}
						else
						{
							// If no prefab comes back, the window closes.
							Context.WindowManager.CloseWindow(this.name);
						}
					});
            }
            else
            {
                eventData.Init(btnCntr.EventMsg, btnCntr.GetEventSprite(), Context);
            }

			// This runs right after the request is made, not inside the load callback.
			netLoadingGo.SetActive(false);
        }

		private void CreateEventButtons()
		{
            var eventsCount = Root.Instance.GameEventsController.GameEvents.Count;
            var isTwoEvents = eventsCount == 2;
            isOneEventVersion = eventsCount == 1;

            // All buttons are created and listed before any is initialized, because Init can call
            // OnEventBannerLoaded at once for a cached banner and that handler reads
            // eventButtons[0]. Button i matches GameEvents[i].
            for (int i = 0; i < eventsCount; ++i)
            {
                var btnCntr = eventInfoView.AddEventButton(eventButtonRes);
                // The "Event_<id>" name is what ScrollContent later looks up to scroll the menu.
                btnCntr.EventButtonView.BtnEvent.SetName("Event_" + Root.Instance.GameEventsController.GameEvents[i].Id);
                eventButtons.Add(btnCntr);
            }

			for (int i = 0; i < eventButtons.Count; ++i)
			{
				eventButtons[i].InjectUiContext(Context);
                eventButtons[i].Init(Root.Instance.GameEventsController.GameEvents[i], language, OnEventMenuButtonClick, OnEventEnded, OnEventBannerLoaded, OnEventBannerFailed);
                
                if(isTwoEvents)
                {
                    // With exactly two events each button gets a fixed 376 width and 215 image
                    // height, and the selection frame below is set to 382 wide to frame it.
                    eventButtons[i].Layout(376, 215);
                }
			}


            if(isOneEventVersion)
            {
                eventInfoView.SetOneEventMode(Root.Instance.GameEventsController.GameEvents[0].ShowTimer);
            }
            else if(isTwoEvents)
            {
                selected.sizeDelta = new Vector2(382, selected.sizeDelta.y);
            }
            // Moving the frame to last sibling makes it draw above the buttons.
            selected.SetAsLastSibling();
		}

		private void OnEventBannerLoaded(EventButtonController btnCntr)
        {
            bool canSelect = false;
			// With Int32.MaxValue only the first button selects; otherwise only the button whose
			// event id matches selects, and if none matches nothing is selected.
			if (openEventId == Int32.MaxValue)
			{
				if (ReferenceEquals(btnCntr, eventButtons[0]))
				{
                    canSelect = true;
				}
			}
			else if (openEventId == btnCntr.EventMsg.Id)
			{
                canSelect = true;
			}


            if(canSelect)
			{
                selected.gameObject.SetActive(true);
				OnEventMenuButtonClick(btnCntr);
				eventInfoView.ScrollContent("Event_" + btnCntr.EventMsg.Id);

			}
        }

        private void OnEventBannerFailed(EventButtonController btnCntr)
        {
        }

		private void OnEventMenuButtonClick(EventButtonController btnCntr)
        {
            // Only the previously active button loses its "new" marker; the newly chosen one keeps
            // it until another is chosen.
            if(activeEventButton != null)
            {
                activeEventButton.EventButtonView.ShowNewExlamationMark(false);
            }

			activeEventButton = btnCntr;
            LoadEvent(btnCntr);
            Root.Instance.GameEventsController.SaveSeenMessageId(btnCntr.EventMsg.Id);
        }

        private void OnEventEnded(EventButtonController btnCntr)
        {
			// The button destroys itself after this call. If the active button ended, the first
			// remaining one is selected; an empty list closes the window.
			eventButtons.Remove(btnCntr);
			if (eventButtons.Count > 0)
			{
                if (ReferenceEquals(activeEventButton, btnCntr))
                {
                    OnEventMenuButtonClick(eventButtons[0]);
                }
			}
			else
			{
				Context.WindowManager.CloseWindow(this.name);
			}

        }

		private void Update()
		{
			if (activeEventButton != null)
			{
				// Set every frame so the frame stays on the active button while the menu scrolls
				// or its layout changes.
				selected.position = activeEventButton.transform.position;
			}
		}

		private void OnTimeTick()
		{
			// Only in single-event mode, where the menu panel is hidden and the ribbon timer is
			// shown instead of the button's own timer.
			if (isOneEventVersion && activeEventButton != null && activeEventButton.EventMsg.ShowTimer && activeEventButton.EventMsg.LastsUntil != -1)
			{
				var now = TimeUtils.UnixTimeNow();
				var diffTime = activeEventButton.EventMsg.LastsUntil / 1000 - now;
				var str = TimeUtils.FormatTime(diffTime, TimeUtils.TimeMode.CLASSIC);
				eventInfoView.SetRemainingTime(str);

				if (diffTime <= 0)
				{
					// With a single event this empties the list, so OnEventEnded closes the
					// window.
					OnEventEnded(activeEventButton);
				}
			}
		}

		void OnDestroy()
		{
			if (!Root.IsQuitting)
			{
				var utm = Root.Instance.UiManager;
				utm.OnTimerTick -= OnTimeTick;
			}
		}
    }
}
