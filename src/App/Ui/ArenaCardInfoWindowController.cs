/*
 * Fills a card information window from a Params object. A null or empty ArenaId shows a unit card
 * built from UnitId; otherwise an arena card is shown for ArenaId. Title and Description go into
 * their labels. BaseCardContentLoader builds the card, and the view centers it in its panel.
 */
namespace App.Ui {
	using UnityEngine;
	
	using App.Db;
	using Lib.Ui;

	public class ArenaCardInfoWindowController : WindowController {

		public class Params {
			public string UnitId;
			public string ArenaId;

			public string Title;
			public string Description;
		}

		[SerializeField] ArenaCardInfoWindowView view;
		Params param;

		public override void Init (object param)
		{
			// The as cast gives null for any other param type, so Init needs a Params instance to
			// run.
			this.param = param as Params;

			if (string.IsNullOrEmpty(this.param.ArenaId)) {
				CreateUnitCard(this.param.UnitId);
			} else {
				CreateArenaCard(this.param.ArenaId);
			}
			
			view.lblTitle.text = this.param.Title;
			view.lblDescription.text = this.param.Description;

			// BtnBack, and the back key on it, close the window as BtnOk does.
			this.view.BtnBack.BackKeyClick = true;
			this.view.BtnBack.InjectUiContext(Context);
			this.view.BtnBack.onClick.AddListener(Close);
			this.view.BtnOk.onClick.AddListener(() => {
				this.Context.WindowManager.CloseWindow(Name);
			});
		}

		private void CreateUnitCard(string unitId) {
			var card = BaseCardContentLoader.LoadCardPrefab();
			var cntr = BaseCardContentLoader.CreateCard(card);
			BaseCardContentLoader.FillCard(Root.Instance.Session.Data.Units[unitId], cntr);
			// After Init, the unit card's glow animation, upgrade button, level bar, energy
			// display and counter bar are turned off and the card is shown unlocked.
			cntr.Init();
			cntr.View.CardGlowGo.GetComponent<Animator>().enabled = false;
			cntr.View.UpgradeBtn.gameObject.SetActive(false);
			cntr.View.LevelBarImg.gameObject.SetActive(false);
			cntr.View.SetLocked(false);
			cntr.CardCounterBar.Hide();
			cntr.View.EnergyGo.SetActive(false);
			// Destroying the DragComponent removes drag handling from this copy of the card.
			Destroy(cntr.GetComponent<DragComponent>());
			view.AddCard(cntr.gameObject);
		}

		private void CreateArenaCard(string arenaId) {
			var res = BaseCardContentLoader.LoadArenaCardPrefab();
			var cntr = BaseCardContentLoader.CreateArenaCard(res);
			BaseCardContentLoader.FillArenaCard(arenaId, cntr);
			view.AddCard(cntr.gameObject);
		}
	}
}
