/*
 * Holds the card info window's buttons, title and description labels, and the panel the card goes
 * into.
 */
namespace App.Ui {
	
	using Lib.Ui;
	using Lib.Ui.Comp;

	using UnityEngine;
	using UnityEngine.UI;

	public class ArenaCardInfoWindowView : Window {

		public CButton BtnOk;
		public CButton BtnBack;

		public Text lblTitle;
		public Text lblDescription;
		public RectTransform pnlCard;
		
		public void AddCard(GameObject card) {
			// The card is parented to pnlCard, anchored to the panel's center, at scale one and
			// local position zero, so it sits centered whatever its prefab layout.
			var cardRt = card.GetComponent <RectTransform>();
			cardRt.SetParent(this.pnlCard);
			cardRt.anchorMax = new Vector2(0.5f, 0.5f);
			cardRt.anchorMin = new Vector2(0.5f, 0.5f);
			cardRt.localScale = Vector3.one;
			cardRt.localPosition = Vector3.zero;
		}
	}
}
