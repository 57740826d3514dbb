/*
 * Holds the main HUD widgets and turns values into labels, an XP bar width and panel visibility.
 * Panels are matched to the Panels enum by GameObject name, so a panel's name must equal an enum
 * member name to be found or reported. SetXP scales the fill against the full width that Awake
 * reads. SetSortingOrder rebuilds the HUD's own override canvas in a coroutine: it removes the old
 * canvas and raycaster, waits for the end of the frame, and adds new ones only when the order is
 * not negative.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Lib.Ui.Comp;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
#pragma warning disable 649

    /// <summary>
    /// Main HUD view.
    /// </summary>
    public class MainHudView : MainFrameHudView
    {
        #region constants
        /// <summary>
        /// Each member except All names a panel GameObject; All is only a request to SetHudPanels
        /// to show every panel.
        /// </summary>
        public enum Panels
        {
            StaminaPanel,
            CoinsPanel,
            GemsPanel,
            FreeChestPanel,
            ProfilePanel,
            All,
        }
        #endregion

        #region variables
        public CButton BtnProfile;

        public CButton BtnBuyStamina;

        public CButton BtnBuyStaminaBig;

        public CButton BtnBuySC;

        public CButton BtnBuySCBig;

        public CButton BtnBuyHC;

        public CButton BtnBuyHCBig;

        [SerializeField]
        private Image imgSummonerPortrait;

        [SerializeField]
        private Image imgFcbIcon;

        [SerializeField]
        private RectTransform imgXpBarFill;

        [SerializeField]
        private Text lblSoftCurrency;

        [SerializeField]
        private Text lblHardCurrency;

        [SerializeField]
        private Text lblStamina;

        [SerializeField]
        private Text lblMaxStamina;

        [SerializeField]
        private Text lblStaminaCountdown;

        [SerializeField]
        private Text lblLevel;

        /// <summary>
        /// Panel objects whose names are parsed as Panels members in GetActiveHudPanels and
        /// SetHudPanels.
        /// </summary>
        [SerializeField]
        private List<GameObject> panels;

		[SerializeField]
		private GameObject pnlStamina;
        #endregion

        #region properties
        /// <summary>
        /// Full fill width, read in Awake before any SetXP call changes the size.
        /// </summary>
        private float xpXpBarWidth;
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        protected override void Awake()
        {
			// The photo image stays hidden until SetPlayerPhoto swaps it in for the portrait.
			this.imgFcbIcon.gameObject.SetActive(false);
            this.xpXpBarWidth = this.imgXpBarFill.rect.width;

			// With this experiment on, the stamina panel is hidden for the life of the view.
			if (global::App.Root.Instance.Experimentation.Passes("infinite_stamina"))
			{
				pnlStamina.SetActive(false);
			}
        }

        public MainHudView.Panels[] GetActiveHudPanels()
        {
            List<MainHudView.Panels> result = new List<MainHudView.Panels>();

            foreach (var item in this.panels)
            {
                if (item.activeSelf)
                {
                    // Enum.Parse throws if an active panel's name is not a Panels member.
                    result.Add((MainHudView.Panels)Enum.Parse(typeof(MainHudView.Panels), item.name));
                }
            }

            return result.ToArray();
        }

        public void SetHudPanels(params Panels[] panelsToShow)
        {
            // All anywhere in the arguments wins, whatever else is listed.
            if (Array.FindIndex(panelsToShow, x => x == Panels.All) != -1)
            {
                this.panels.ForEach(x => x.SetActive(true));
            }
            else
            {
                // Everything is hidden first, so the panels given become exactly the visible set.
                this.panels.ForEach(x => x.SetActive(false));

                foreach (var item in panelsToShow)
                {
                    Panels pnl = item;
                    // Find returns null when no panel carries that name, and the SetActive call
                    // then throws.
                    this.panels.Find(x => x.name == pnl.ToString()).SetActive(true);
                }
            }
        }

        public void SetHudValues(int soft, int hard, App.Usr.Data.TimedCurrency stamina)
        {
            this.lblSoftCurrency.text = soft.ToString();
            this.lblHardCurrency.text = hard.ToString();

            this.SetStamina(stamina.Value);
            this.SetMaxStamina(stamina.MaxValue);
        }

        public void SetStamina(int stamina)
        {
            this.lblStamina.text = stamina.ToString();
        }

        public void SetMaxStamina(int stamina)
        {
            this.lblMaxStamina.text = stamina.ToString();
        }

        public void SetStaminaCountdown(long countdown, float bar)
        {
            this.lblStaminaCountdown.text = TimeUtils.GetTimeLeft(countdown, TimeUtils.TimeMode.CLASSIC);
        }

        public void SetXP(string level, string xp, float xpBar)
        {
            this.lblLevel.text = level;

            Vector2 size = new Vector2(this.imgXpBarFill.sizeDelta.x, this.imgXpBarFill.sizeDelta.y);
            // For example, a full width of 200 and xpBar 0.25 give a fill width of 50; the height
            // is kept.
            size.x = xpXpBarWidth * xpBar;
            imgXpBarFill.sizeDelta = size;
        }

		/// <summary>
		/// Enables the buy stamina.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		public void EnableBuyStamina(bool state)
		{
			// While a tutorial step is active, requests to enable are ignored, but disabling still
			// goes through.
			if (state && !string.IsNullOrEmpty(Root.Instance.UiManager.Tutorial.GetActualTutorialStep()))
			{
				return;
			}

			// Only the small button's state is compared, and both buttons are set together, so
			// they stay in step.
			if (state != BtnBuyStamina.interactable)
			{
				BtnBuyStaminaBig.interactable = state;
				BtnBuyStamina.interactable = state;
				// Disabled means full grayscale, and the countdown label is shown only while
				// buying is enabled.
				BtnBuyStamina.SetGrayscale(state ? 0 : 1, !state);
	            lblStaminaCountdown.gameObject.SetActive(state);
			}
		}

		public void SetPlayerPhoto(Sprite photo)
		{
			// The default portrait gives way to the photo image for good; nothing here switches
			// back.
			this.imgSummonerPortrait.gameObject.SetActive(false);
			this.imgFcbIcon.gameObject.SetActive(true);

			this.imgFcbIcon.sprite = photo;
		}
        #endregion

        #region coroutine

        /// <summary>
        /// The order of the HUD's own override canvas, or -1 when it has none; SetSortingOrder
        /// takes either back.
        /// </summary>
        public int GetSortingOrder()
        {
            Canvas canvas = GetComponent<Canvas>();
            // -1 means the HUD has no canvas of its own, which SetSortingOrder treats as "remove
            // it".
            return canvas != null ? canvas.sortingOrder : -1;
        }

        public void SetSortingOrder(int order = -1)
        {
            StartCoroutine(this.SetSortingOrderCoroutine(order));
        }

        private IEnumerator SetSortingOrderCoroutine(int order)
        {
            Canvas canvas = GetComponent<Canvas>();
            CanvasGraphicRaycaster canvasRayCaster = GetComponent<CanvasGraphicRaycaster>();

            if (canvasRayCaster != null)
            {
                // DestroyImmediate removes the components right away, before new ones may be added
                // after the wait.
                DestroyImmediate(canvasRayCaster);
            }

            if (canvas != null)
            {
                DestroyImmediate(canvas);
            }

            yield return new WaitForEndOfFrame();

            // A negative order leaves the HUD without its own canvas, so it is drawn with its
            // parent canvas.
            if (order >= 0)
            {
                canvas = gameObject.AddComponent<Canvas>();
                canvasRayCaster = gameObject.AddComponent<CanvasGraphicRaycaster>();
                canvas.enabled = true;
                canvas.overrideSorting = true;
                canvas.sortingLayerName = "UI";
                canvas.sortingOrder = order;
                // The raycaster priority follows the sort order, so input reaches the HUD in the
                // same order as it is drawn.
                canvasRayCaster.SetPriority(order);
            }
        }
        #endregion
    }
}
