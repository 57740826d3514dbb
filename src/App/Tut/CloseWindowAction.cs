/*
 * Tutorial step that closes the named window through the given UI context's window manager when
 * performed, passing the immediately flag through unchanged.
 */
namespace App.Tut
{
	public class CloseWindowAction : TAction
	{
		private string windowName;
		private bool immediately;
		private Lib.Ui.UiContext context; 

		public CloseWindowAction(string windowName, Lib.Ui.UiContext context, bool immediately = false)
		{
			this.windowName = windowName;
			this.context = context; 
			this.immediately = immediately; 
		}

		public override void Perform()
		{
			base.Perform();
			this.context.WindowManager.CloseWindow(windowName, immediately);
		}
	}
}
