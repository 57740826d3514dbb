/*
 * Holds the recovery window's two input fields and two buttons, and switches the recover button's
 * interactivity and grayscale together.
 */
namespace App.Ui {
	using UnityEngine;
	using UnityEngine.UI;

	using Lib.Ui;
	using Lib.Ui.Comp;

	public class AccountRecoveryWindowView : Window {

		public InputField InputIdField;
		public InputField InputTokenField;
		public CButton BtnRecover;
		public CButton BtnBack;

		public void SetBtnInteractibility(bool state) {
			this.BtnRecover.interactable = state;
			this.BtnRecover.SetGrayscale(state ? 0 : 1);
		}

	}
}
