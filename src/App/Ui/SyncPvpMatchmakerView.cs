/*
 * Matchmaking view with a cancel button and a status label that the controller sets.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;


namespace App.Ui
{
	public class SyncPvpMatchmakerView : Lib.Ui.Window
	{
		public CButton BtnCancel;
		[SerializeField]
		private Text lblStatus;

		public void SetStatus (string status)
		{
			lblStatus.text = status;
		}
	}
}
