namespace Lib.Ui
{
	/// <summary>
	/// View of a main-frame content; the content's controller sits on the same object.
	/// </summary>
	public class MainFrameMiddleView : Component
	{
	}
}
