using Dbg.Con;
using Xunit;

namespace Game.Tests
{
	/// <summary>The debug console: ConsoleWindow.CreateInstance with its sub-windows, one tab button each.</summary>
	public class DebugConsoleTests
	{
		[Fact]
		public void ConsoleTabButtonsShowAndHideTheirSubWindows()
		{
			var root = GameRun.Boot();
			var console = ConsoleWindow.CreateInstance();
			console.AddSubWindow(typeof(DebugConsoleSubWindow), "Log");
			console.AddSubWindow(typeof(FpsSubWindow), "FPS");
			((LocalizationSubWindow)console.AddSubWindow(typeof(LocalizationSubWindow), "Loc")).Init(root.Text);
			var pool = console.AddSubWindow(typeof(ObjectPoolSubWindow), "Pool");
			// Each press is taken during the frame that follows it, so the tabs are opened one
			// after another and Pool, the last one pressed, is the one left visible.
			foreach (var tab in new[] { "Log", "FPS", "Loc", "Pool" })
			{
				UnityEngine.GUI.Pressed = tab;
				UnityEngine.Engine.RunFrame();
			}
			Assert.True(pool.IsVisible);
			UnityEngine.GUI.Pressed = "Pool";
			UnityEngine.Engine.RunFrame();
			Assert.False(pool.IsVisible);
		}
	}
}
