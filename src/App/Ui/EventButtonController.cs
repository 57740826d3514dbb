/*
 * Drives one event button in the event menu. Init stores the event message and three owner
 * callbacks, hides the button's panel, sets the title and starts loading the banner. The banner
 * comes from the shared texture cache, or is downloaded and added to that cache when absent; both
 * paths end in SetImage, which reveals the panel and reports loading finished to the owner. A UI
 * timer tick, subscribed in Awake and removed in OnDestroy, refreshes the countdown and, once the
 * end time has passed, reports the end and destroys the button's game object.
 */
using System;
using App.Res.Ab;
using App.Usr.Data.Inbox;
using Lib.Res;
using Lib.Ui;
using Lib.Ui.Comp;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;
using App.Res;
using TMPro;

namespace App.Ui
{
    public class EventButtonController : Controller
    {
        [SerializeField] private LocalizedDataDownloader bannerDownloader;

        /// <summary>
        /// Owner callbacks set by Init; each is called with this controller so one handler can
        /// serve every button and still tell which one fired.
        /// </summary>
        private Action<EventButtonController> onEventEnded;
        private Action<EventButtonController> onLoadingFinished;
        private Action<EventButtonController> onLoadingFailed;

        public EventMessage EventMsg { get; private set; }

        public Sprite GetEventSprite()
        {
            return EventButtonView.EventImage.sprite;
        }

        public EventButtonView EventButtonView { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            EventButtonView = GetComponent<EventButtonView>();
            var utm = Root.Instance.UiManager;
            // The subscription is made in Awake, before Init, so ticks can arrive while EventMsg
            // is still null; OnTimeTick checks for that.
            utm.OnTimerTick += OnTimeTick;
        }

        public void Init(EventMessage message, string language, Action<EventButtonController> onClick, Action<EventButtonController> onEnded, Action<EventButtonController> loadingFinished, Action<EventButtonController> loadingFailed)
		{
            EventMsg = message;
            onEventEnded = onEnded;
            onLoadingFinished = loadingFinished;
            onLoadingFailed = loadingFailed;

            // The panel stays hidden until a banner texture is set, so a button whose banner never
            // loads is never revealed.
            EventButtonView.Show(false);

            // The menu title is preferred; the full title is used only when the menu title's text
            // lookup gives null or empty.
            var title = Context.TextManager.GetText(message.LocalizedMenuTitle);
            if (string.IsNullOrEmpty(title))
            {
                title = Context.TextManager.GetText(message.LocalizedTitle);
            }
            EventButtonView.Init(title, message.ShowTimer);

            LoadBanner(language);
            EventButtonView.BtnEvent.onClick.AddListener(() => { onClick(this); });
            // One immediate tick fills the timer label at once instead of after the first timer
            // event.
            OnTimeTick();
        }

		public void Layout(int width, float imageHeight)
		{
			GetComponent<LayoutElement>().preferredWidth = width;

			// Only the image height changes; the current width of its sizeDelta is kept.
			EventButtonView.EventImage.rectTransform.sizeDelta = new Vector2(EventButtonView.EventImage.rectTransform.sizeDelta.x, imageHeight);
		}

		private void LoadBanner(string language)
		{
            // The downloader's base URL must be set before Download is started below.
            bannerDownloader.Url = AssetBundleConfig.RemoteDataUrl;

			Texture2D texture = Root.Instance.Res.ExTextureLoader.GetTexture(EventMsg.Image);

			if (texture != null)
			{
				SetImage(texture);
			}
			else
			{
                // The coroutine runs on Root.Instance rather than on this component, and the
                // request path is "Events/" followed by the message's image name.
                Root.Instance.StartCoroutine(bannerDownloader.Download<Texture2D>("Events/" + EventMsg.Image, language, OnOfferImageLoaded, OnOfferImageFailed));
			}
		}

		private void SetImage(Texture2D texture)
		{
			EventButtonView.Show(true);

            // The sprite spans the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			EventButtonView.SetImage(sprite);

            // The "new" marker follows GameEventsController.CheckIsNew for this event's id.
            EventButtonView.ShowNewExlamationMark(Root.Instance.GameEventsController.CheckIsNew(EventMsg.Id));

			if (onLoadingFinished != null)
			{
				// For a cached banner this runs synchronously inside Init, so the owner's handler
				// can fire before Init returns.
				onLoadingFinished(this);
			}
		}

		private void OnOfferImageLoaded(Texture2D texture)
		{
            // The downloaded texture is cached under the image name with the current Unix time, so
            // later buttons for the same image take the cache path in LoadBanner.
            var cacheImage = new Lib.Res.ExternTextureManager.CacheTextureData()
            {
                Timestamp = TimeUtils.UnixTimeNow(),
                FileName = EventMsg.Image,
                Texture = texture
            };
            Root.Instance.Res.ExTextureLoader.AddTexture(EventMsg.Image, cacheImage, true);

			SetImage(texture);
		}

        private void OnOfferImageFailed(string error)
        {
            if (onLoadingFailed != null)
            {
                onLoadingFailed(this);
            }
        }

       private void OnTimeTick()
		{
            if (EventMsg != null && EventMsg.ShowTimer && EventMsg.LastsUntil != -1)
            {
				var now = TimeUtils.UnixTimeNow();
				// LastsUntil is divided by 1000 before being compared with UnixTimeNow, using
				// integer division; e.g. LastsUntil 90000 with now 30 gives 60. A LastsUntil of -1
				// skips the whole countdown.
				var diffTime = EventMsg.LastsUntil / 1000 - now;
                var str = TimeUtils.FormatTime(diffTime, TimeUtils.TimeMode.CLASSIC);
                EventButtonView.SetRemainingTime(str);

				// The owner is told before Destroy so it can drop this button from its list while
				// the object still exists.
				if (diffTime <= 0)
				{
                    if(onEventEnded != null)
                    {
                        onEventEnded(this);
                    }
					Destroy(gameObject);
				}
            }
		}

        void OnDestroy()
        {
			// While Root.IsQuitting is set, Root.Instance is not touched and the unsubscription is
			// skipped.
			if (!Root.IsQuitting)
			{
				var utm = Root.Instance.UiManager;
				utm.OnTimerTick -= OnTimeTick;
			}
        }
    }
}
