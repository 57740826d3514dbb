/*
 * Runs the options screen. Load reads the saved or system language, fills the view, sets the sound
 * and music switches from saved flags, and binds every button. The buttons open windows, run a
 * confirmed reset and restart, send cheat requests, or step through the available localizations.
 * waitingForNet lets only one cheat request be in flight at a time, and OnResponse clears it. A
 * language change reinitializes the text manager and re-resolves the texts and tooltips. Some
 * buttons appear only when named experiments pass.
 */
namespace App.Ui
{
	using App.Net.Api;
    using Lib.Ui;
    using Lib.Ui.Comp;
    using Lib.Ui.Rsl;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;
#pragma warning disable 219

    /// <summary>
    /// Options controller.
    /// </summary>
    public class OptionsController : MainFrameMiddleController
    {
        #region constants
        #endregion

        #region variables
        /// <summary>
        /// The reset callback.
        /// </summary>
        public Action OnReset;

        /// <summary>
        /// The sfx controller.
        /// </summary>
        [SerializeField]
        private SwitchController sfxCntr;

        /// <summary>
        /// The music controller.
        /// </summary>
        [SerializeField]
        private SwitchController musicCntr;

        /// <summary>
        /// The options view.
        /// </summary>
        private OptionsView optView;

        /// <summary>
        /// The waiting for net.
        /// </summary>
        private bool waitingForNet;

        /// <summary>
        /// The current lang index.
        /// </summary>
        private int currentLangIndex;

        /// <summary>
        /// The temporary lang index.
        /// </summary>
        private int tmpLangIndex;

        /// <summary>
        /// The UI text resolver.
        /// </summary>
        private IResolver txtResolver;

        /// <summary>
        /// The tooltip resolver.
        /// </summary>
        private IResolver tooltipResolver;
        #endregion

        #region properties
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        protected override void Awake()
        {
            // optView is null if the view is not an OptionsView, and Load would then fail on first
            // use.
            this.optView = View as OptionsView;
        }

        /// <summary>
        /// Load this instance.
        /// </summary>
        public override void Load()
        {
            // Resolvers are looked up by component type and cached for RefreshTexts.
            this.txtResolver = (Context.Factory as UiFactory).Resolvers[typeof(Lib.Ui.TextExt)];
            this.tooltipResolver = (Context.Factory as UiFactory).Resolvers[typeof(Lib.Ui.TooltipController)];

			// The saved locale wins; without one, the device's system language name is used.
			string lang = global::App.Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.Locale) ?
				global::App.Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale) : 
				Application.systemLanguage.ToString();
			// FindIndex gives -1 when the language is not available; the arrows then start from
			// -1, so next goes to 0 and previous wraps to max-2.
			this.tmpLangIndex = this.currentLangIndex = Context.TextManager.GetAvailableLocalizations().FindIndex(x => x.ToString().Equals(lang));

			this.optView.Initialze(lang);

            // Setup switch buttons.
            this.sfxCntr.Init(SwitchController.SwitchType.ST_SFX, global::App.Root.Instance.DataSaver.GetBool(OptionsDefs.Options.SfxEnabled));
            this.sfxCntr.View.BtnSwitch.onClick.AddListener(delegate
            {
                OnSwitchClick(this.sfxCntr);
            });

            this.musicCntr.Init(SwitchController.SwitchType.ST_MUSIC, global::App.Root.Instance.DataSaver.GetBool(OptionsDefs.Options.MusicEnabled));
            this.musicCntr.View.BtnSwitch.onClick.AddListener(delegate
            {
                OnSwitchClick(this.musicCntr);
            });

            this.optView.BtnReset.onClick.AddListener(delegate
            {
                // The OK action runs only after the confirmation window's close animation.
                Context.WindowManager.OpenWindow("ConfirmationWindow", new ConfirmationController.Param
                {
                    OkAction = new Action(() =>
                    {
						// The order is the reset callback, then any OnReset listener, then the
						// restart.
						global::App.ResetCallback.Do();

                        if (this.OnReset != null)
                        {
                            this.OnReset.Invoke();
                        }

                        Root.Instance.Restart();
                    }),
                    Text = global::App.Root.Instance.Text.GetText("STR_RESET"),
                    ActionAfterCloseAnim = true
                });
            });

            this.optView.BtnUnlock.onClick.AddListener(delegate
            {
                if (!this.waitingForNet)
                {
                    // Set before the request, so further taps are ignored until OnResponse clears
                    // the flag.
                    this.waitingForNet = true;

                    Context.User.Actions.ApplyCheat(true, true, OnResponse);
					// The unlock cheat also ends the tutorial at once, without waiting for the
					// server.
					Root.Instance.UiManager.Tutorial.FinishTutorial();
                }
            });

            this.optView.BtnCash.onClick.AddListener(delegate
            {
                if (!this.waitingForNet)
                {
                    this.waitingForNet = true;

                    Context.User.Actions.ApplyCheat(false, false, OnResponse);
                }
            });

			this.optView.BtnFbLogin.onClick.AddListener(delegate
			{
				Context.WindowManager.OpenWindow("FacebookLoginWindow");
			});

			this.optView.BtnEULA.onClick.AddListener(delegate
			{
				Context.WindowManager.OpenWindow("EulaWindow", "EULA.html");
			});

			this.optView.BtnTermsOfUse.onClick.AddListener(delegate
			{
				Context.WindowManager.OpenWindow("EulaWindow", "Terms.html");
			});

			this.optView.BtnRecover.onClick.AddListener(delegate
			{
				Context.WindowManager.OpenWindow("AccountRecoveryWindow");
			});

			this.optView.BtnHelp.onClick.AddListener(global::App.Root.Instance.SupportController.OpenSupportOption);

			this.optView.BtnPrevLang.onClick.AddListener(delegate
			{
				OnChangeLanguageClick(false);
			});

			this.optView.BtnNextLang.onClick.AddListener(delegate
			{
				OnChangeLanguageClick(true);
			});

			// The language arrows are hidden when there is nothing to cycle through.
			if (Context.TextManager.GetAvailableLocalizations().Count <= 1)
			{
				this.optView.BtnPrevLang.gameObject.SetActive(false);
				this.optView.BtnNextLang.gameObject.SetActive(false);
			}

            // The cheat and reset buttons are shown only when this experiment passes.
            if (global::App.Root.Instance.Experimentation.Passes("cheat_enabled"))
            {
                this.optView.BtnUnlock.gameObject.SetActive(true);
				this.optView.BtnCash.gameObject.SetActive(true);
				this.optView.BtnReset.gameObject.SetActive(true);

				// Extend container region.
				RectTransform rt = this.optView.BtnReset.transform.parent.GetComponent<RectTransform>();
				Vector2 rtSize = rt.sizeDelta;
				// The container holding these buttons gets a fixed height of 600 so the extra
				// buttons fit.
				rtSize.y = 600;
				rt.sizeDelta = rtSize;
            }

			if (global::App.Root.Instance.Experimentation.Passes("translator_tools"))
			{
				this.optView.BtnReloadLangFromServer.gameObject.SetActive(true);
				this.optView.BtnReloadLangFromServer.onClick.AddListener(
					delegate
					{
						// Run on Root so the download goes on even if this screen is closed or
						// deactivated.
						global::App.Root.Instance.StartCoroutine(this.ReloadTextsFilesFromServer());
					}
				);
			}
        }

		private void OnChangeLanguageClick(bool next)
		{
			if (next) this.tmpLangIndex++;
			else this.tmpLangIndex--;

			int max = Context.TextManager.GetAvailableLocalizations().Count;

			// For example, with 3 languages, index 2 plus one gives 3, which wraps to 0; index 0
			// minus one gives -1, which wraps to 2.
			if (this.tmpLangIndex > max - 1)
			{
				this.tmpLangIndex -= max;
			}
			if (this.tmpLangIndex < 0)
			{
				this.tmpLangIndex += max;
			}

			string lang = Context.TextManager.GetAvailableLocalizations()[this.tmpLangIndex].ToString();

			this.optView.SetLangFlag(lang);

			(Context.TextManager as Lib.Res.TextManager).Init(lang, SystemLanguage.English.ToString());

			// Existing labels keep the old language until they are resolved again here.
			this.RefreshTexts();

			// Only a change away from the last saved language is saved.
			if (this.tmpLangIndex != this.currentLangIndex)
			{
				// The locale saved here is the one Load and ReloadTextsFilesFromServer read next
				// time.
				global::App.Root.Instance.DataSaver.Save(RCUiConfig.DataKey.Locale, Context.TextManager.GetAvailableLocalizations()[this.tmpLangIndex].ToString());
				this.currentLangIndex = this.tmpLangIndex;
			}
		}

		private void OnSwitchClick(SwitchController switchCntr)
		{
			// The switch flips first, so the On read below is the new state.
			switchCntr.Switch();

            if (switchCntr.Type == SwitchController.SwitchType.ST_SFX)
            {
                global::App.Root.Instance.GameOptions.SetSfx(switchCntr.On);
            }
            else if (switchCntr.Type == SwitchController.SwitchType.ST_MUSIC)
            {
                global::App.Root.Instance.GameOptions.SetMusic(switchCntr.On);
            }

            // The click sound depends on the new state.
            Context.SoundManager.PlaySfx(switchCntr.On ? "ButtonOn" : "ButtonOff");
        }

		private void OnResponse(EmptyResponse response)
		{
			// Clears the flag on any response, so the cheat buttons accept taps again.
			this.waitingForNet = false;
		}

		private void RefreshTexts()
		{
			// Passing true includes inactive children, so hidden labels get the new language too.
			TextExt[] txtControllers = GetComponentsInChildren<TextExt>(true);
			txtControllers = txtControllers.Concat(Root.Instance.UiManager.Env.SceneCanvas.GetComponentsInChildren<TextExt>(true)).ToArray();

			for (int i = 0; i < txtControllers.Length; i++)
			{
				this.txtResolver.Resolve(txtControllers[i], Context);
			}

			// Tooltips are collected only from the scene canvas, not from this controller's
			// children.
			TooltipController[] tooltips = Root.Instance.UiManager.Env.SceneCanvas.GetComponentsInChildren<TooltipController>(true);

			for (int i = 0; i < tooltips.Length; i++)
			{
				this.tooltipResolver.Resolve(tooltips[i], Context);
			}
		}

		private IEnumerator ReloadTextsFilesFromServer()
		{
			// Uses the saved locale, the same choice as Load, so a language picked with the arrows
			// only counts here once it has been saved.
			string lang = global::App.Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.Locale) ?
				global::App.Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale) : 
				Application.systemLanguage.ToString();

			var www = new WWW(App.Net.ServerConnection.ServerURL + "/localization?lang=" + lang);
			yield return www;

			// The downloaded text is stored in the localization cache as it arrives.
			global::App.Root.Instance.Text.SaveLocalizationToCache(lang, www.text);
			
			// Waits for the text manager to finish updating before re-resolving the labels.
			yield return global::App.Root.Instance.Text.UpdateMe();

			this.RefreshTexts();
		}
        #endregion
    }
}
