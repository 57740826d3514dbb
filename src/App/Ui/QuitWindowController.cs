using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Ui
{
	/// <summary>
	/// Asks whether to quit the game ("QuitWindow", from the map's quit button): confirm quits,
	/// cancel closes the window.
	/// </summary>
	public class QuitWindowController : WindowController
	{
		[SerializeField]
		private CButton btnConfirm;

		[SerializeField]
		private CButton btnCancel;

		public override void Init( object param )
		{
			btnConfirm.onClick.AddListener( () => Root.Instance.Quit() );
			btnCancel.BackKeyClick = true;
			btnCancel.InjectUiContext( Context );
			btnCancel.onClick.AddListener( Close );
		}
	}
}
