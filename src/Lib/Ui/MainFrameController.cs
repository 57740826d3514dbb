using System.Collections.Generic;

namespace Lib.Ui
{
	/// <summary>
	/// The main frame: tab buttons, the HUD, and one content in the middle. Button presses go to
	/// the IMainFrameHandler, which opens contents by name; contents replaced by another are kept
	/// in a cache and shown again from there.
	/// </summary>
	public class MainFrameController : Controller
	{
		public class LocalContext
		{
			public IUiManager UiManager;
		}

		/// <summary>
		/// The button activated when Set is given no section.
		/// </summary>
		public string DefaultSection;

		public MainFrameView View { get; private set; }

		public new LocalContext Context { get; private set; }

		private IMainFrameHandler handler;
		private IMainFrameContentFactory contentFactory;
		private MainFrameMiddleController middle;
		private readonly List<MainFrameMiddleController> cache = new List<MainFrameMiddleController>();

		protected override void Awake()
		{
			View = GetComponent<MainFrameView>();
		}

		public void Set( IMainFrameHandler handler, IMainFrameContentFactory contentFactory, LocalContext context, string section )
		{
			this.handler = handler;
			this.contentFactory = contentFactory;
			this.Context = context;
			View.Buttons.ForEach( x => x.RegisterCallback( OnButtonClick ) );

			MainFrameHudController hud = Hud<MainFrameHudController>();
			if( hud != null )
			{
				hud.Init();
			}
			SetButtonActive( string.IsNullOrEmpty( section ) ? DefaultSection : section );
		}

		/// <summary>
		/// Shows the content of that name, from the cache when it was shown before (then refreshed
		/// if asked), else built by the content factory and loaded.
		/// </summary>
		public void OpenContent( string name, bool refresh = false )
		{
			if( middle != null )
			{
				if( middle.Name == name )
				{
					return;
				}
				middle.Close();
				MoveMiddleControllerToCache( middle );
			}

			MainFrameMiddleController content = cache.Find( x => x.Name == name );
			if( content != null )
			{
				cache.Remove( content );
				Show( content );
				if( refresh )
				{
					content.Refresh();
				}
			}
			else
			{
				content = contentFactory.CreateContent( name );
				content.name = name;
				content.InjectUiContext( base.Context );
				Show( content );
				content.Load();
			}
			middle = content;
		}

		public T MiddleContent<T>() where T : MainFrameMiddleController
		{
			return middle as T;
		}

		/// <summary>
		/// Keeps a built content hidden until OpenContent asks for its name.
		/// </summary>
		public void MoveMiddleControllerToCache( MainFrameMiddleController content )
		{
			if( content == middle )
			{
				middle = null;
			}
			content.InjectUiContext( base.Context );
			content.transform.SetParent( transform, false );
			content.gameObject.SetActive( false );
			cache.Add( content );
		}

		public T Hud<T>() where T : MainFrameHudController
		{
			return GetComponentInChildren<T>( true );
		}

		/// <summary>
		/// Acts as a press of the named button.
		/// </summary>
		public void SetButtonActive( string name )
		{
			OnButtonClick( View.GetButton( name ) );
		}

		public void SimulateClickOnButton( string name )
		{
			MainFrameButton button = View.GetButton( name );
			button.OnClickAction( button );
		}

		public void SetButtonInteractable( string name, bool interactable )
		{
			View.GetButton( name ).SetInteractable( interactable );
		}

		private void Show( MainFrameMiddleController content )
		{
			content.transform.SetParent( View.ContentPanel, false );
			content.gameObject.SetActive( true );
		}

		private void OnButtonClick( MainFrameButton button )
		{
			if( middle != null )
			{
				middle.OnButtonPress( button );
			}
			handler.OnMainButtonSelected( button, this );
		}
	}
}
