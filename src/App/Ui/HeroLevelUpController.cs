/*
 * Drives the hero level-up window. Init stores the Param, then HeroLevelUpLoader computes the
 * before/after numbers and hands them back through SetDataForUpgrade, which fills the view and
 * starts its animation coroutine. While the animations run, a touch that ends skips them; once
 * they are done, the next such touch closes the window.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
	public class HeroLevelUpController : WindowController
	{
		public Param Params;

		[SerializeField]
		private HeroLevelUpView heroView;

		public HeroLevelUpView View {
			get {
				return heroView;
			}
		}
		
		/// <summary>
		/// Kept so OnDestroy can stop the sequence if the window is destroyed mid-animation.
		/// </summary>
		private Coroutine levelUpCoroutine;

		public override void Init (object param)
		{
			Params = param as Param;
			HeroLevelUpLoader dataLoader = new HeroLevelUpLoader ();
			dataLoader.Load (this);
		}

		public void SetDataForUpgrade (HeroLevelUpLoader.DataForUpgrade data)
		{
			// The loader does not fill this in, so the current visual is set here before the view
			// uses it as the starting model.
			data.VisualBefore = this.Params.CurrentVisual;
			View.SetDataForUpgrade (data, Params.UnitInfo);
			levelUpCoroutine = StartCoroutine (View.StartAnimsCoroutine (data, this.Params.UnitInfo));
		}

		void Update ()
		{
			if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended) {
				if (View.IsAnimRunning == true) {
					View.FinishAnims ();
				} else {
					//Close window
					Root.Instance.UiManager.WindowManager.CloseWindow (Name, false);
				}
			}
		}
		
		void OnDestroy ()
		{
			if (levelUpCoroutine != null) {
				StopCoroutine (levelUpCoroutine);
			}
		}

		public class Param {
			public App.Usr.Data.CardInfo UnitInfo;
			public App.Vis.Visual CurrentVisual;
		}
	}
}
