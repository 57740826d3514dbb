/*
 * Drives one tile in the customisation list. Init stores the gear definition, loads its icon,
 * routes clicks to a callback that receives the tile, and sets the selection, price and name
 * state. Icons can arrive asynchronously, and the passed sprite is the fallback when they do not.
 * Refresh redraws only the price state from the stored definition.
 */
using Lib.Ui.Comp;
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

namespace App.Ui
{
    public class SummonerCustomItemCntr : Lib.Ui.Controller
    {
        public CButton BtnSelect;

		[SerializeField]
		private Color SELECTED_COLOR;

		[SerializeField]
		private Image imgIcon;
		[SerializeField]
		private Image imgPriceIcon;
		[SerializeField] 
		private GameObject imgSelected;
		[SerializeField]
		private GameObject imgTick;
		[SerializeField]
		private TextMeshProUGUI lblPrice;
		[SerializeField]
		private GameObject pnlOwned;

		[SerializeField]
		private Sprite imgCoin;
		[SerializeField]
		private Sprite imgGem;

		[SerializeField]
		private TextMeshProUGUI lblName;

		[SerializeField]
		private RectTransform portraitContainer;

		public App.Db.SummonerGearDefinition GearDef { get; private set; }

		public bool Selected { get; private set; }

		public Sprite Icon()
		{
			return imgIcon.sprite;
		}

		public void Init(App.Db.SummonerGearDefinition def, Sprite icon, Color color, bool owned, Action<SummonerCustomItemCntr> onClick) 
		{
			// GearDef is stored first because Refresh later reads it to redraw the price.
			GearDef = def;
			SetIcon(def, icon, color);
			BtnSelect.SetName("Btn_" + def.ID);
			BtnSelect.onClick.AddListener(() => {
				onClick(this);
			});

			Select(false);
			SetPrice(def, owned);
			SetName(def);
		}

		public void Refresh(bool owned)
		{
			SetPrice(GearDef, owned);
		}

		public void Select(bool state)
		{
			Selected = state;
			imgSelected.SetActive(state);
			imgTick.SetActive(state);
		}
			
		private void SetIcon(App.Db.SummonerGearDefinition def, Sprite icon, Color color)
		{
			imgIcon.color = color;
			imgIcon.preserveAspect = true;

			// With no sprite passed, the male summoner gets a built portrait in place of the
			// image, and any other id loads a profile icon; a null result keeps the current
			// sprite.
			if (icon == null) {
				if (def.ID.Equals(App.Db.Globals.SummonerMale)) {
					portraitContainer.gameObject.SetActive(true);
					imgIcon.gameObject.SetActive(false);
					Root.Instance.AsyncFactory.Ui.CreateSummonerPortrait(portraitContainer, true, def.ID);
				} else {
					portraitContainer.gameObject.SetActive(false);
					imgIcon.gameObject.SetActive(true);
					Root.Instance.AsyncFactory.Ui.GetProfileIcon(def.ID, (spr) => {
						if(spr != null) {
							imgIcon.sprite = spr;
						}
					}, imgIcon);
				}
			} else {
				if (!string.IsNullOrEmpty(def.Icon)) {
					Root.Instance.AsyncFactory.Ui.GetCustomisationIcon(def.Icon, (spr) => {
						// Unity reports a destroyed Image as null, so a load that finishes after
						// the tile is gone changes nothing.
						if(imgIcon != null) {
							if (spr != null) {
								imgIcon.sprite = spr;
							} else {
								ShowOriginalIcon(icon);
							}
						}
					}, imgIcon);
				} else {
					ShowOriginalIcon(icon);
				}
			}
		}

		private void ShowOriginalIcon(Sprite icon)
		{
			imgIcon.sprite = icon;
			// Under the sprites_fade experiment the image starts disabled, and a Fader added to it
			// runs StartFade(0.3f) as a coroutine on Root.Instance.
			if (Root.Instance.Experimentation.Passes("sprites_fade")) {
				imgIcon.enabled = false;
				Lib.Ui.Fader fader = imgIcon.gameObject.AddComponent<Lib.Ui.Fader>();
				Root.Instance.StartCoroutine(fader.StartFade(0.3f));
			}
		}

		private void SetPrice(App.Db.SummonerGearDefinition def, bool owned)
		{
			// True when the item is free or already owned: the owned panel shows, the price hides
			// and the button takes SELECTED_COLOR. Gems win over coins, so HC 5 with SC 100 shows
			// the gem icon and 5; with both at zero the label text is left unchanged.
			bool hasPrice = (def.HC == 0 && def.SC == 0) || owned;
			pnlOwned.SetActive(hasPrice);
			lblPrice.transform.parent.gameObject.SetActive(!hasPrice);

			BtnSelect.GetComponent<Image>().color =  hasPrice ? SELECTED_COLOR : Color.white;
			if (def.HC > 0) {
				imgPriceIcon.sprite = imgGem;
				lblPrice.text = def.HC.ToString();
			} else if (def.SC > 0) {
				imgPriceIcon.sprite = imgCoin;
				lblPrice.text = def.SC.ToString();
			}
		}

		private void SetName(App.Db.SummonerGearDefinition def)
		{
			// Only body entries get a name: the male summoner shows the user's name or STR_YOU, a
			// known enemy summoner shows its localised name, and any other id shows as raw text.
			if(def.Type.Equals("bodyId")) {
				string name = def.ID;
				lblName.gameObject.SetActive(true);
				if(def.ID.Equals(App.Db.Globals.SummonerMale)) {
					var user = Root.Instance.Session.User;
					name = !string.IsNullOrEmpty(user.Name) ? user.Name : Root.Instance.Text.GetText("STR_YOU");
				} else if(Root.Instance.Session.User.Data.EnemySummoners.ContainsKey(def.ID)) {
					name = Root.Instance.Text.GetText(Root.Instance.Session.User.Data.EnemySummoners[def.ID].Name);
				}

				lblName.text = name;
			}
		}
    }
}
