namespace Lib.Ui
{
	/// <summary>
	/// A content shown in the middle of the main frame. Load runs when it is built, Refresh when
	/// it is shown again from the cache, Close when another content replaces it.
	/// </summary>
	public class MainFrameMiddleController : Controller
	{
		private MainFrameMiddleView view;

		public MainFrameMiddleView View
		{
			get
			{
				if( view == null )
				{
					view = GetComponent<MainFrameMiddleView>();
				}
				return view;
			}
		}

		public virtual void Load()
		{
		}

		public virtual void Refresh()
		{
		}

		public virtual void Close()
		{
		}

		/// <summary>
		/// Called on the shown content when any main-frame button is pressed, before the press is
		/// handled.
		/// </summary>
		public virtual void OnButtonPress( MainFrameButton button )
		{
		}
	}
}
