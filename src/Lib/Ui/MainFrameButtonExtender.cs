using UnityEngine;

namespace Lib.Ui
{
	[RequireComponent( typeof( MainFrameButton ) )]
	public class MainFrameButtonExtender : MonoBehaviour 
	{
		private MainFrameButton mfButton;

		[ SerializeField ]
		private float selectedWidth = 70;

		public void Init()
		{	
			this.mfButton = GetComponent<MainFrameButton>();
		}

		/// <summary>
		/// Selected buttons widen to selectedWidth; a negative value lets the layout use its default width.
		/// </summary>
		public void Select( bool show )
		{
			this.mfButton.Animation.Play( show ? "MainFrameButtonUp" : "MainFrameButtonDown" );
			this.mfButton.LayoutElement.preferredWidth = show ? this.selectedWidth : -1;
		}
	}
}
