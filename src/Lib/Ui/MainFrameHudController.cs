/*
 * Forwards Show and Hide to the MainFrameHudView on the same GameObject, which is fetched in
 * Awake.
 */
namespace Lib.Ui
{
	public class MainFrameHudController : Controller 
	{
		private MainFrameHudView View;
		
		protected override void Awake() 
		{
			base.Awake();
			this.View = GetComponent<MainFrameHudView>();
		}
		
		public virtual void Show() 
		{
			this.View.Show( );
		}
		
		public virtual void Hide() 
		{
			this.View.Hide( );
		}
	}
}
