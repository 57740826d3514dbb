/*
 * Defeat window view: holds the buttons LoseController wires and displays the trophies, retry cost
 * and arena icon.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;
using Lib;
using App.Usr.Data.Inbox;

namespace App.Ui
{
	public class LoseView : Window
	{
		public CButton BtnRetry;
		public CButton BtnArena;
		public CButton BtnCards;
		public CButton BtnShop;
		public CButton BtnContinue;
		
		[SerializeField]
		private Text lblHint;
		
		[SerializeField]
		private Text lblTrophies;
		
		[SerializeField]
		private Text lblCost;
		
		[SerializeField]
		private Image imgCost;
		
		[SerializeField]
		private Sprite sprGem;
		
		[SerializeField]
		private Sprite sprCoin;
		
		[SerializeField]
		private Sprite sprStamina;
		
		[SerializeField]
		private Image imgArenaIcon;
		
		[SerializeField]
		private GameObject pnlCost;

		/// <summary>
		/// The cost is shown in one currency, checked in the order stamina, gems, coins, and with
		/// none positive the cost panel is hidden. A stamina cost hides the cost icon's parent
		/// instead when the infinite_stamina experiment passes. Zero trophies hide the trophy
		/// label's parent.
		/// </summary>
		public void Init (int trophies, Db.Cost cost)
		{
			// Appends a colon to the hint's existing text on each call.
			lblHint.text = lblHint.text + ":";
			lblTrophies.text = trophies.ToString ();
			if (trophies == 0) {
				lblTrophies.transform.parent.gameObject.SetActive (false);
			}
			if (cost.Stamina > 0) {
				if (Root.Instance.Experimentation.Passes ("infinite_stamina")) {
					imgCost.transform.parent.gameObject.SetActive (false);
				} else {
					imgCost.sprite = sprStamina;
					lblCost.text = cost.Stamina.ToString ();
				}
			} else if (cost.Hard > 0) {
				imgCost.sprite = sprGem;
				lblCost.text = cost.Hard.ToString ();
			} else if (cost.Soft > 0) {
				imgCost.sprite = sprCoin;
				lblCost.text = cost.Soft.ToString ();
			} else {
				pnlCost.SetActive (false);
			}
		}
		
		public void LoadArenaIcon (string arenaId, UiContext context)
		{
			// The icon comes from Sprites/Arenas/ followed by the arena id and _square.
			imgArenaIcon.sprite = context.ResourceManager.Load <Sprite> ("Sprites/Arenas/" + arenaId + "_square");
		}
	}
}
