using Lib.Res;
using Lib.Ui;

namespace App.Ui
{
	/// <summary>
	/// Builds a main-frame content from the prefab of its name under the given folder.
	/// </summary>
	public class RCMainFrameContentFactory : IMainFrameContentFactory
	{
		private string path;
		private IResourceManager resManager;

		public RCMainFrameContentFactory( string path, IResourceManager resManager )
		{
			this.path = path;
			this.resManager = resManager;
		}

		public MainFrameMiddleController CreateContent( string name )
		{
			return resManager.Instantiate( path + name ).GetComponent<MainFrameMiddleController>();
		}
	}
}
