/*
 * Drives the main HUD. Init wires the view's profile, stamina, coin and gem buttons to windows and
 * the shop, hands the session user to a HudDataLoader that fills the view, and subscribes that
 * loader and the photo refresh to user events. Awake must run before Init, since Init uses the
 * loader and view that Awake creates. Update redraws the stamina countdown at most once a second
 * while stamina is below its maximum. OnDestroy removes the user handlers unless the app is
 * quitting.
 */
namespace App.Ui
{
    using Lib.Ui;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
#pragma warning disable 219

    /// <summary>
    /// Main HUD controller.
    /// </summary>
    public class MainHudController : MainFrameHudController
    {
        #region constants
        #endregion

        #region variables
        /// <summary>
        /// The profile photo cache URL.
        /// </summary>
        private static string profilePhotoCacheUrl = null;

        /// <summary>
        /// The user.
        /// </summary>
        private App.Usr.User user;

        /// <summary>
        /// The  HUD data loader.
        /// </summary>
        private HudDataLoader hudDataLoader;

        /// <summary>
        /// Exposed so other code can reach this HUD's loader; HudHelper uses it to hold back coin
        /// and XP updates.
        /// </summary>
        public HudDataLoader HudDataLoader { get { return hudDataLoader; } }

        /// <summary>
        /// The refresh countdown timer.
        /// </summary>
        private float refreshCountdownTimer = 0;

        /// <summary>
        /// The owned units.
        /// </summary>
        private List<string> ownedUnits;
        #endregion

        #region properties
        /// <summary>
        /// Gets the HUD view.
        /// </summary>
        /// <value>The HUD view.</value>
        public MainHudView HudView { get; private set; }
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        protected override void Awake()
        {
            base.Awake();

            this.hudDataLoader = new HudDataLoader();

            this.HudView = GetComponent<MainHudView>();
        }

        /// <summary>
        /// Init the component.
        /// </summary>
        public override void Init()
        {
            this.InjectUiContext(Root.Instance.UiManager.Context);
			// Update returns early until this is set, so nothing is drawn before Init.
			this.user = Root.Instance.Session.User;

            // Starts the photo refresh before the loader fills the rest of the HUD.
            this.OnVisualChanged();
			this.hudDataLoader.Load(this, this.user);

            this.HudView.BtnProfile.onClick.AddListener(() =>
            {
                this.Context.WindowManager.OpenWindow(RCUiConfig.Window.PlayerProfileWindow);
            });

			this.HudView.BtnBuyStamina.onClick.AddListener(() =>
					{
						HudHelper.OnStaminaClick(Root.Instance.Session.User);
					});

			this.HudView.BtnBuyStaminaBig.onClick.AddListener(() =>
					{
						HudHelper.OnStaminaClick(Root.Instance.Session.User);
					});

			this.HudView.BtnBuyHC.onClick.AddListener(() =>
					{
						HudHelper.OpenShop(ShopContentLoader.GemsCategory);
					});

			this.HudView.BtnBuyHCBig.onClick.AddListener(() =>
					{
						HudHelper.OpenShop(ShopContentLoader.GemsCategory);
					});

			this.HudView.BtnBuySC.onClick.AddListener(() =>
					{
						HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
					});

			this.HudView.BtnBuySCBig.onClick.AddListener(() =>
					{
						HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
					});

			// These subscriptions are removed one for one in UnregisterEvents.
			this.user.Events.OnVisualChanged += OnVisualChanged;
			this.user.Stamina.OnChanged += this.hudDataLoader.OnStaminaChanged;
			this.user.Events.OnCurrencyChanged += this.hudDataLoader.RefreshHUD;
			this.user.Events.OnXpChanged += this.hudDataLoader.OnXpChanged;
        }

		/// <summary>
		/// Raises the visual changed event.
		/// </summary>
		private void OnVisualChanged()
		{
			if (Root.Instance.Session.User.Customization.ProfilePhotoUrl != null)
			{
				StartCoroutine(LoadProfilePhoto());
			}
		}

        private IEnumerator LoadProfilePhoto()
        {
			// The download is skipped only when a photo exists and its URL equals the static cache
			// URL, which every instance shares.
			if (this.user.Customization.ProfilePhoto == null || !this.user.Customization.ProfilePhotoUrl.Equals(profilePhotoCacheUrl))
			{
				var www = new WWW(this.user.Customization.ProfilePhotoUrl);
				yield return www;
				// The sprite covers the whole downloaded texture with its pivot at the bottom-left
				// corner.
				this.user.Customization.ProfilePhoto = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
			}

			// Recorded after the download, so a later call with the same URL and a loaded photo
			// reuses the existing sprite.
			profilePhotoCacheUrl = this.user.Customization.ProfilePhotoUrl;

			// Update HUD with new photo.
			this.HudView.SetPlayerPhoto(this.user.Customization.ProfilePhoto);
        }

        private void UnregisterEvents()
        {
            // A null user means Init never ran, so no handlers were added.
            if (this.user != null)
            {
                this.user.Stamina.OnChanged -= this.hudDataLoader.OnStaminaChanged;
                this.user.Events.OnCurrencyChanged -= this.hudDataLoader.RefreshHUD;
                this.user.Events.OnXpChanged -= this.hudDataLoader.OnXpChanged;
				this.user.Events.OnVisualChanged -= OnVisualChanged;
            }
        }

        void Update()
        {
            if (this.user == null)
            {
                return;
            }

            float now = Time.time;

            // The timer starts at 0, so the first frame after Init redraws at once; later redraws
            // wait until one second after the previous one.
            if (now > this.refreshCountdownTimer)
            {
                if (this.user.Stamina.Currency.Value != this.user.Stamina.Currency.MaxValue)
                {
                    int rechargeTime = this.user.Data.Globals.StaminaRechargeTime;
                    long elapsed = TimeUtils.GetElapsedTime(this.user.Stamina.Currency.LastTickTime);
                    // For example, a recharge time of 300 and 120 elapsed gives 180 remaining and
                    // a bar fraction of 0.4, in the unit that GetElapsedTime returns.
                    long remainingTime = rechargeTime - elapsed;

                    this.HudView.SetStaminaCountdown(remainingTime, (float)elapsed / rechargeTime);
                }

                this.refreshCountdownTimer = now + 1.0f;
            }
        }

        void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                UnregisterEvents();
            }
        }
        #endregion
    }
}
