/*
 * Controls the map scene. Awake reports map entry to analytics and hooks the map's preferred
 * animation start and end to disable and re-enable all buttons. Either Init overload stores the
 * scene parameters, wires the quit button, subscribes to window-close and level-up events, raises
 * OnInitialize and checks the inbox. A level-up only sets a flag, and the level-up window opens
 * when the chest reward window next closes.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Lib.Ui.Comp;

    using System;
    using System.Collections.Generic;

    using Lib;

    using UnityEngine;
    using UnityEngine.UI;

    using App.Usr.Data;
    using App.Net.Api;
    using App.Db;
    using App.Map;
    using App.Tut;

    public class MapSceneController : UiSceneController
    {
		private MapSceneView mapView;
		private App.Map.Map map;
		private bool playerLvlUpFlag;
		private EnableAllButtons enableButtonsAction;

		public object PlayerLevelUpFlag { get; private set; }

		/// <summary>
		/// The scene's string data (empty when the scene was loaded without it), read by
		/// OnInitialize handlers.
		/// </summary>
		public Dictionary<string, string> Params { get; private set; }

		public event Action<MapSceneController> OnInitialize;
	
		protected override void Awake () {
			base.Awake ();

			Lib.Anal.AnalyticsManager.Instance.OnMapEnter ();
            this.mapView = View as MapSceneView;
            this.map = GameObject.Find("Map").GetComponent<App.Map.Map>();
			this.map.PreferredAnimationStarted = this.CaravanAnimtionStarted;
            this.map.PreferredAnimationFinished = this.CaravanAnimtionEnded;
	    }

		public override void Init() {
			this.Params = new Dictionary<string, string>();
			this.Initialize();
		}

		public override void Init(object param) {
			// Any param that is not a string dictionary gives an empty dictionary, so Params is
			// set after either Init overload.
			this.Params = param as Dictionary<string, string> ?? new Dictionary<string, string>();
			this.Initialize();

			// A string param is read here as the name of a window to open after initialization.
			string winToOpen = param as string;
			this.Context.WindowManager.OpenWindow(winToOpen);
		}

		private void Initialize() {
			this.InitButtons();

			this.Context.WindowManager.ActionCloseWindowCalled += this.OnWindowClose;
			this.Context.User.Events.OnLeveledUp += this.OnPlayerLeveledUp;

			// Handlers run after the buttons and event subscriptions are set up, and they can read
			// Params.
			if (this.OnInitialize != null)
				this.OnInitialize(this);

			Root.Instance.InboxController.CheckInbox();
		}

		private void InitButtons() {
			this.mapView.BtnQuit.BackKeyClick = true;
			this.mapView.BtnQuit.InjectUiContext(this.Context);
			this.mapView.BtnQuit.onClick.AddListener(() => {
				this.Context.WindowManager.OpenWindow(RCUiConfig.Window.QuitWindow);
			});
		}

		public override void LeaveScene() {
			// Only the window-close handler is removed here; the level-up handler is removed in
			// OnDestroy.
			this.Context.WindowManager.ActionCloseWindowCalled -= this.OnWindowClose;
		}

		private void OnWindowClose(string name) {
			// A level-up during a chest claim waits for the chest window to close. The flag is
			// cleared so the level-up window opens once per level-up.
			if (this.playerLvlUpFlag && name.Equals(RCUiConfig.Window.WinChestWindow)) {
				this.playerLvlUpFlag = false;
				this.Context.WindowManager.OpenWindow(RCUiConfig.Window.NewSummonerLevelUpWindow, SummonerLevelUpController.OpenAfter.OTHER);
			}
		}

		private void OnPlayerLeveledUp(int level) {
			this.playerLvlUpFlag = true;
		}

		private void CaravanAnimtionStarted(string name) {
			// A new action is created at each animation start and kept, so the end callback
			// re-enables through the same object.
			this.enableButtonsAction = new EnableAllButtons(false);
			this.enableButtonsAction.Perform();
		}

        private void CaravanAnimtionEnded(string name) {
			// Reuses the action stored at start, so this depends on the start callback having run
			// first.
			this.enableButtonsAction.SetEnabled(true);
			this.enableButtonsAction.Perform();
		}

		private void OnDestroy() {
			// The unsubscription is skipped while Root reports that the app is quitting.
			if (!Root.IsQuitting) {
				Root.Instance.Session.User.Events.OnLeveledUp -= this.OnPlayerLeveledUp;
			}
		}

    }
}
