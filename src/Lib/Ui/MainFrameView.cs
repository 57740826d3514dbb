using System.Collections.Generic;
using UnityEngine;

namespace Lib.Ui
{
	/// <summary>
	/// View of the main frame: its tab buttons and the panel the contents are shown in.
	/// </summary>
	public class MainFrameView : Component
	{
		public RectTransform ContentPanel;

		public List<MainFrameButton> Buttons;

		public MainFrameButton GetButton( string id )
		{
			return Buttons.Find( x => x.Id == id );
		}

		/// <summary>
		/// Marks button as the selected one and every other button as not selected.
		/// </summary>
		public void Select( MainFrameButton button )
		{
			Buttons.ForEach( x => x.Select( x == button ) );
		}
	}
}
