/*
 * Holds the options screen's buttons and labels, which OptionsController binds and fills.
 * Initialze writes the client version label and sets the flag; SetLangFlag picks one of four flag
 * sprites by comparing the language string with SystemLanguage names.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Lib.Ui.Comp;
    using UnityEngine;
    using UnityEngine.UI;
#pragma warning disable 649

    /// <summary>
    /// Options view.
    /// </summary>
    public class OptionsView : MainFrameMiddleView
    {
        #region constants
        #endregion

        #region variables
        public CButton BtnReset;

        public CButton BtnRecover;

        public CButton BtnUnlock;

		public CButton BtnCash;

		public CButton BtnFbLogin;

		public CButton BtnEULA;

		public CButton BtnTermsOfUse;

		public CButton BtnHelp;

		public CButton BtnPrevLang;

		public CButton BtnNextLang;

		public CButton BtnReloadLangFromServer;

        [SerializeField]
        private Text lblServer;

		[SerializeField]
		private Image imgLangFlag;

		[SerializeField]
		private Sprite imgEnglishFlag;

		[SerializeField]
		private Sprite imgGermanFlag;

		[SerializeField]
		private Sprite imgCzechFlag;

		[SerializeField]
		private Sprite imgSlovakFlag;
        #endregion

        #region properties
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        public void Initialze(string currentLang)
        {
            // Passing true to GetClientVersionTxt selects the version text shown on this screen.
            this.lblServer.text = Root.GetClientVersionTxt(true);

			this.SetLangFlag(currentLang);
        }

		/// <summary>
		/// Sets the lang flag.
		/// </summary>
		/// <param name="lang">Lang.</param>
		public void SetLangFlag(string lang)
		{
			// The string must match a SystemLanguage name exactly, such as the one
			// OptionsController gets from ToString.
			if (lang.Equals(SystemLanguage.English.ToString()))
			{
				this.imgLangFlag.sprite = this.imgEnglishFlag;
			}
			else if (lang.Equals(SystemLanguage.German.ToString()))
			{
				this.imgLangFlag.sprite = this.imgGermanFlag;
			}
			else if (lang.Equals(SystemLanguage.Czech.ToString()))
			{
				this.imgLangFlag.sprite = this.imgCzechFlag;
			}
			else if (lang.Equals(SystemLanguage.Slovak.ToString()))
			{
				// Any other language leaves the sprite that was set before.
				this.imgLangFlag.sprite = this.imgSlovakFlag;
			}
		}
        #endregion
    }
}
