/*
 * Drives the customisation screen's widgets: other code fills the scroll list and the skin-colour
 * panel through AddCustomItem and AddSkinBtn, clears the list with RemoveAllItems, and sets price,
 * currency and category state. Initialize must run before SetSkinColor or the closer button is
 * used, because it caches the skin panel's Animator that both of them trigger. Closing plays a
 * Close trigger, and the animation helper's end callback then hides the panel. Update keeps a
 * marker on whichever colour button ShowSkinColorsSelector last matched by name.
 */
using Lib.Ui.Comp;
using UnityEngine;
using TMPro;

namespace App.Ui
{
    public class CustomisationView : Lib.Ui.Window
    {
		[SerializeField]
		private CButton btnColorsCloser;

		[SerializeField]
		private RectTransform pnlCustomItems;
		[SerializeField]
		private RectTransform pnlSkinButtons;
		[SerializeField]
		private GameObject pnlGemPrice;
		[SerializeField]
		private GameObject pnlCoinPrice;
		[SerializeField]
		private GameObject pnlPrice;
		[SerializeField]
		private Canvas skinSelectorCanvas;

		[SerializeField]
		private TextMeshProUGUI lblGemPrice;
		[SerializeField]
		private TextMeshProUGUI lblCoinPrice;
		[SerializeField]
		private TextMeshProUGUI lblUserCoins;
		[SerializeField]
		private TextMeshProUGUI lblUserGems;
		[SerializeField]
		private TextMeshProUGUI lblSave;
		[SerializeField]
		private TextMeshProUGUI lblBuySaveTitle;

		[SerializeField]
		private UnityEngine.UI.ScrollRect scrollRect;

		[SerializeField]
		private Transform skinColorSelected;

		[SerializeField]
		private AnimationHelpController animHelpCntr;

		public UiSprite SprCharacter;
        public CButton BtnBack;
		public CButton BtnHair;
		public CButton BtnFemaleHair;
		public CButton BtnTshirt;
		public CButton BtnFemaleTshirt;
		public CButton BtnLogo;
		public CButton BtnShorts;
		public CButton BtnFemaleSkirt;
		public CButton BtnHats;
		public CButton BtnFemaleHats;
		public CButton BtnBeard;
		public CButton BtnSummoners;
		public CButton BtnBuyAllCustoms;
		public CButton BtnSkinColorSelector;
		public CButton BtnBuyCoins;
		public CButton BtnBuyGems;

		private Animator skinSelectorAnimator;
		private Transform selectedColor;
		private Material grayScaleMat;

		public CustomisationView() : base() { }

		public bool SkinColorsExist() 
		{
			// Every child of the skin panel is counted, so this is true only from three children
			// up.
			return pnlSkinButtons.childCount > 2;
		}

		public void Initialize()
		{
			grayScaleMat = Root.Instance.UiManager.Resources.GetSharedMaterial("UiGrayscale");
			ShowSkinColorsSelector(false);

			skinSelectorAnimator = pnlSkinButtons.GetComponent<Animator>();

			// Sorting the selector canvas 100 above this window's canvas draws it on top, and its
			// raycaster gets the same value so its priority matches the drawing order.
			skinSelectorCanvas.sortingOrder = GetComponent<Canvas>().sortingOrder + 100;
			skinSelectorCanvas.GetComponent<Lib.Ui.CanvasGraphicRaycaster>().SetPriority(skinSelectorCanvas.sortingOrder);

			// Hiding waits for the animation to end, so the Close trigger fired by the closer
			// button or by SetSkinColor plays out before the panel is deactivated.
			animHelpCntr.OnAnimEnd = () => {
				ShowSkinColorsSelector(false);
			};

			btnColorsCloser.onClick.AddListener(() => {
				skinSelectorAnimator.SetTrigger("Close");
			});

			// Categories start out enabled for the body the session user wears; an id that matches
			// neither summoner leaves button visibility as it was.
			EnableCustomCategories(true, Root.Instance.Session.User.Customization.BodyId);
		}

		public void RefreshUserCurrency(App.Usr.IUser user)
		{
			lblUserCoins.text = TextUtils.GetNumberWithSpacing(user.SoftCurrency);
			lblUserGems.text = TextUtils.GetNumberWithSpacing(user.HardCurrency);
		}

		public void AddCustomItem(GameObject item)
		{
			RectTransform rt = item.GetComponent<RectTransform>();
			rt.SetParent(pnlCustomItems);
			// SetParent keeps the world transform by default, so the local scale is reset to one
			// to undo any rescaling the new parent caused.
			rt.localScale = Vector3.one;
		}

		public void AddSkinBtn(GameObject item)
		{
			RectTransform rt = item.GetComponent<RectTransform>();
			rt.SetParent(pnlSkinButtons);
			rt.localScale = Vector3.one;
		}

		public void SetSkinColor(Color color) 
		{
			BtnSkinColorSelector.GetComponent<UnityEngine.UI.Image>().color = color;
			skinSelectorAnimator.SetTrigger("Close");
		}

		public void ShowSkinColorsSelector(bool state, string colordName = "")
		{
			// Only a found child replaces selectedColor; otherwise the marker keeps following the
			// previous selection, whether the panel is being shown or hidden.
			Transform tColor = pnlSkinButtons.FindChild(colordName);
			if(tColor != null) {
				selectedColor = tColor;
			} 

			pnlSkinButtons.gameObject.SetActive(state);
		}

		public void RemoveAllItems()
		{
			scrollRect.verticalNormalizedPosition = 1;
			// Destroy takes effect at the end of the frame, so childCount stays fixed during this
			// loop and every child is reached.
			for (int i = 0; i < pnlCustomItems.childCount; i++) {
				Destroy(pnlCustomItems.GetChild(i).gameObject);
			}
		}

		public void SetCustomsPrice(App.Db.Cost cost, int itemsCount = 0)
		{
			// Example: Hard 0 and Soft 150 shows the price panel with only the coin row; a count
			// of exactly 1 picks the singular title, and any other count, including the default 0,
			// fills the plural title's count. Both at zero shows the save label instead.
			bool hasPrice = (cost.Hard > 0 || cost.Soft > 0);
			lblSave.gameObject.SetActive(!hasPrice);
			pnlPrice.SetActive(hasPrice);
			if(hasPrice) {
				lblGemPrice.text = cost.Hard.ToString();
				lblCoinPrice.text = cost.Soft.ToString();
				pnlGemPrice.SetActive(cost.Hard > 0);
				pnlCoinPrice.SetActive(cost.Soft > 0);
				lblBuySaveTitle.text = itemsCount == 1 ? Root.Instance.Text.GetText("STR_BUY_CUSTOM_ITEM") : Root.Instance.Text.GetText("STR_BUY_CUSTOM_ITEMS", new string[]{"count", itemsCount.ToString()});
			} else {
				lblBuySaveTitle.text = Root.Instance.Text.GetText("STR_SAVE_CHANGES");
			}
		}

		public void EnableCustomCategories(bool state, string summonerId) 
		{
			// The male and female ids each show their own category buttons and hide the other set;
			// any other id keeps the current visibility but still gets the greyscale and canvas
			// state below.
			if (summonerId.Equals(App.Db.Globals.SummonerMale)) {
				BtnHair.gameObject.SetActive(true);
				BtnTshirt.gameObject.SetActive(true);
				BtnLogo.gameObject.SetActive(true);
				BtnShorts.gameObject.SetActive(true);
				BtnHats.gameObject.SetActive(true);
				BtnBeard.gameObject.SetActive(true);
				BtnFemaleHair.gameObject.SetActive(false);
				BtnFemaleHats.gameObject.SetActive(false);
				BtnFemaleSkirt.gameObject.SetActive(false);
				BtnFemaleTshirt.gameObject.SetActive(false);
			} else if (summonerId.Equals(App.Db.Globals.SummonerFemale)) {
				BtnFemaleHair.gameObject.SetActive(true);
				BtnFemaleHats.gameObject.SetActive(true);
				BtnFemaleSkirt.gameObject.SetActive(true);
				BtnFemaleTshirt.gameObject.SetActive(true);
				BtnHair.gameObject.SetActive(false);
				BtnTshirt.gameObject.SetActive(false);
				BtnLogo.gameObject.SetActive(false);
				BtnShorts.gameObject.SetActive(false);
				BtnHats.gameObject.SetActive(false);
				BtnBeard.gameObject.SetActive(false);
			}

			// State true shows the buttons in colour and
			// false greys them all, hidden ones included.
			BtnHair.SetGrayscale(state ? 0 : 1);
			BtnTshirt.SetGrayscale(state ? 0 : 1);
			BtnLogo.SetGrayscale(state ? 0 : 1);
			BtnShorts.SetGrayscale(state ? 0 : 1);
			BtnHats.SetGrayscale(state ? 0 : 1);
			BtnBeard.SetGrayscale(state ? 0 : 1);
			BtnFemaleHair.SetGrayscale(state ? 0 : 1);
			BtnFemaleHats.SetGrayscale(state ? 0 : 1);
			BtnFemaleSkirt.SetGrayscale(state ? 0 : 1);
			BtnFemaleTshirt.SetGrayscale(state ? 0 : 1);

			// With state false, turning off the canvas hides the skin-colour selector along with
			// the greyed categories.
			skinSelectorCanvas.enabled = state;
		}

		void Update()
		{
			if(selectedColor != null) {
				// The position is copied every frame, so the marker follows the selected button
				// even if the layout moves it later.
				skinColorSelected.localPosition = selectedColor.localPosition;
			}
		}
	}
}
