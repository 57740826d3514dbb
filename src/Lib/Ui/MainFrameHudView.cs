namespace Lib.Ui
{
	/// <summary>
	/// View of the HUD that the main frame holds.
	/// </summary>
	public class MainFrameHudView : Component
	{
		public virtual void Show()
		{
			gameObject.SetActive( true );
		}

		public virtual void Hide()
		{
			gameObject.SetActive( false );
		}
	}
}
