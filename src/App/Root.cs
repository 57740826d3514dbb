using App.Ui;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using App.Db;

namespace App
{

	/// <summary>
	/// This is the global object in the game that holds a lot of global variables and services
	/// running throughout the life of the app.
	///
	/// NOTE: Global object methods are not run in test environment.
	/// </summary>
	public class Root : Core.MonoBehaviourGod
	{
		#region Public Interfaces

		/// <summary>
	    /// Responsible for managing scenes, UI events and windowing.
	    /// </summary>
	    public Lib.Ui.UiManager UiManager { get; protected set; }

		/// <summary>
	    /// Responsible for managing in game sprites.
	    /// </summary>
	    public Lib.Res.IResourceManager Res { get; protected set; }

	    /// <summary>
		/// AsyncFactory to get Sprites from atlases or bundle, asynchronous. Used for updating
		/// UI. Depends on Lib.Res module initalization and Bundles being downloaded first.
		/// </summary>
		public AsyncResourceFactory AsyncFactory { get; protected set; }

	    public Lib.Res.ITextManager Text { get; protected set; }

		public Lib.Snd.ISoundManager Sound { get; protected set; }

		public Lib.IPersistentData PersistentData { get; protected set; }

	    public Lib.IDataSaver DataSaver { get; protected set; }

	    public Lib.IFrameUpdater FrameUpdater { get; protected set; }

	    /// <summary>
	    /// Try to get DeviceInfo object as soon as possible.
	    /// </summary>
	    public Lib.DeviceInfo Device { get; protected set; }

		public Experimentation Experimentation { get; protected set; }

		/// <summary>
		/// Wrapper class around Options.json.
		/// </summary>
		public IOptions GameOptions { get; private set; }

		/// <summary>
		/// Provides 100% consistent and predictable scheduler.
		///
		/// Be careful when using the scheduler as solutions using it might need updates
		/// in case of game logic changes -- e.g. consider what will happen if the scheduled
		/// event happened in the battle and consequently the battle changed server state
		/// client and server will remain in sync only if the event happens client as well.
		/// </summary>
		public IScheduler Scheduler
		{
			get { return this.scheduler; }
		}

		/// <summary>
		/// This Session is the Single source of truth for any User Profile in the implicitly
		/// created and registered World context.
		/// </summary>
		public Net.Session Session { get; protected set; }

		public App.Notif.NotificationManager NotificationManager { get; private set; }

		public App.Support.SupportController SupportController { get; private set; }

		public IapController IapController { get; private set; }
		public AdController AdController { get; private set; }
		public GameEventsController GameEventsController { get; private set; }
		public InboxController InboxController { get; private set; }

		/// <summary>
		/// Opens the screen a link (wth://...) names; links come from inbox messages, events and
		/// Facebook app links.
		/// </summary>
		public Lib.Deeplink.IAppDeepLink DeepLinker { get; private set; }

		#endregion

		/// <summary>
		/// Provide a hook that can store/clean up stuff before the Restart occurs.
		///
		/// In case you need some code cleanup EXECUTED AFTER BOOTING finished, then register an action to
		/// this. Only use Root.Instance as Root.instance will be destroyed by restart.
		/// </summary>
		public System.Action RestartAction;

		/// <summary>
		/// For cleanup after restart.
		/// </summary>
		public System.Action PostRestartAction;

		/// <summary>
		/// True if the game must not boot automatically on Awake.
		/// </summary>
		public bool ManualBoot;

		/// <summary>
		/// Backing field for Scheduler; ticked once per frame from Update.
		/// </summary>
		protected Scheduler scheduler;

		/// <summary>
		/// Restarts the game. Internally, the game will execute a coroutine where it will
		/// destroy and cleanup all instances of Root and child GameObjects before restarting again.
		///
		/// Preserved GameObjects: Infinario Coroutines, UnityFacebookSDKPlugin
		/// </summary>
		public void Restart()
		{
			// Cleared first so networking code checking BootFinished stops acting during the
			// restart hooks and scene change.
			BootFinished = false;
			if (RestartAction != null)
			{
				RestartAction();
			}
			// Loading the restart scene runs Restart.Awake, which destroys this Root.
			SceneManager.LoadScene(App.Ui.RCUiConfig.Scene.Restart);
		}

		public void Quit()
		{
			Application.Quit();
		}

		/// <summary>
		/// Marker whether the game is performing exit procedures.
		/// </summary>
		private static bool isQuitting;

		/// <summary>
		/// Singleton pattern, but not enforced in test mode.
		/// </summary>
		public static Root instance;

		/// <summary>
		/// True if Root instance is made through Editor.
		/// </summary>
		public static bool EditorInstance = false;

		/// <summary>
		/// True if Root instance is not allowed to boot automatically.
		/// </summary>
		public static bool blockAutoInstance = false;

        /// <summary>
        /// Sanity check for networking, auth and server logic things.
        /// If FALSE, do not do networking stuff in classes. Use Session.GamePhase.
        /// </summary>
		public static bool BootFinished;

        private static System.Action<App.Net.NetError> onNetError;
        private static System.Action onUserDesync;

        /// <summary>
        /// Provides access to the singleton instance of Root with check
        /// </summary>
        /// <value>The instance.</value>
        public static Root Instance
        {
            // Getter creates a Root from the prefab if none exists and marks it as an editor
            // instance, so Awake skips automatic boot.
            get
            {
                // Enforced singleton
                if (instance == null)
                {
                    EditorInstance = true;
                    instance = CreateInstance();
                }

                return instance;
            }
        }

        #region Boot and Initialization

        private bool canBoot = true;
        private string firstSceneToLoad = App.Ui.RCUiConfig.Scene.Map;

        /// <summary>
        /// A second Root whose Awake runs while one exists destroys itself; it neither inits nor
        /// boots.
        /// </summary>
        protected override void Awake()
        {
            // Prevent multiple instances of the GO from existing.
            if (instance == null)
            {
                instance = this;
                Init();
                // Editor-created instances and ManualBoot only run Init; Boot must be called by
                // the caller.
                if(!ManualBoot && !EditorInstance)
                {
                    // you can't interrupt the initialization if canBoot is true when executing the following code. 
                    if (canBoot)
                    {
                        Boot();
                    }
                    else
                    {
                        StartCoroutine(CheckForBootSignalCoroutine());
                    }
                }
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Polls once per frame until CanBoot(true) is called, then boots exactly once.
        /// </summary>
        private System.Collections.IEnumerator CheckForBootSignalCoroutine()
        {
            while (!canBoot)
            {
                yield return 0;
            }
            Boot();
        }

        /// <summary>
        /// Removes the restart scene's canvas left over from a restart, shows the loading screen,
        /// and starts the login and download steps.
        /// </summary>
        public void Boot()
        {
            GameObject restart = GameObject.Find("RestartCanvas");
            if (restart != null)
            {
                Destroy(restart);
            }

            Vis.LevelLoadingVisual.Show(true, false, true, false);
            Vis.LevelLoadingVisual.SetProgress(5f, 5f);

            Session.BootSequence.Boot();
        }

		/// <summary>
		/// Initializes all fields for global editor and test instances
		/// </summary>
        public override void Init()
        {
			// Root survives scene loads; only Restart destroys it.
			DontDestroyOnLoad(gameObject);
			Application.targetFrameRate = 30;

			this.Device = new Lib.DeviceInfo();
			RCDeviceInfoInit.Init(this.Device);

			// Runs after Device is set, so base initialisation can use device info.
			base.Init();

			// Data Saving System.
			DataSaver = new Lib.PlayerPrefDataSaver();

			// Initialize the scheduler.
			scheduler = new Scheduler();

	        Experimentation = new Experimentation();

			// Frame Updater ( Updating singleton Data saver in base class OnDestroy())
			Lib.FrameUpdater frameUpdater = new GameObject("EndFrameScheduler").AddComponent<Lib.FrameUpdater>();
			frameUpdater.transform.SetParent(this.transform);
			FrameUpdater = frameUpdater;

			// Persistent data to store cookies and client version
			Lib.PersistentData persistentData = Lib.PersistentData.CreateInstance();
			persistentData.transform.SetParent(this.transform);
			PersistentData = persistentData;

			// Initialize the resource system.
            Lib.Res.ResourceManager resMng = Lib.Res.ResourceManager.CreateInstance();
			resMng.transform.SetParent(this.transform);
			this.Res = resMng;
			// Bundles are unloaded after restart teardown, while download stopping happens before
			// the restart scene loads.
			PostRestartAction += () => {
				Res.ABundles.UnloadAllBundles(true);
			};
			RestartAction += Res.ABundles.StopAllDownloads;

		    GameObject asyncFactory = new GameObject("AsyncFactory");
			asyncFactory.transform.SetParent(this.transform);
			AsyncFactory = asyncFactory.AddComponent<AsyncResourceFactory>();
		    AsyncFactory.Init(Res);
			AsyncFactory.ConnectToSpriteCaches(Vis.RCMenuCache.CachedSections);

			// Initialize sound
			Lib.Snd.SoundManager soundMng = Lib.Snd.SoundManager.CreateInstance();
			soundMng.transform.SetParent(this.transform);
			Sound = soundMng;
			this.Sound.Init("Prefabs/Snd/UiSoundDefs", this.Res);
			this.Res.ABundles.AssetBundlesDownloader.Updatables.Add(soundMng);

			// Initialize Text management.
			Lib.Res.TextManager textManager = new Lib.Res.TextManager();
			// A saved locale wins over the system language; English is the fallback passed to the
			// text manager.
			var locale = DataSaver.HasKey(Ui.RCUiConfig.DataKey.Locale) ? DataSaver.GetString(Ui.RCUiConfig.DataKey.Locale) :
				Application.systemLanguage.ToString();
			textManager.Init(locale, SystemLanguage.English.ToString());
			this.Text = textManager;

			this.Res.ABundles.AssetBundlesDownloader.Updatables.Add(textManager);

			// Create the UI/Window/Event manager. This is done last for the menu fonts to be not broke
			UiManager = Lib.Ui.UiFactory.CreateUiManagerInstance();
			UiManager.transform.SetParent(this.transform);
            UiManager.Init(Ui.RCUiConfig.Create(Res));

			NotificationManager = new Notif.NotificationManager();
			SupportController = new Support.SupportController();
			IapController = new IapController();
			AdController = new AdController();
			GameEventsController = gameObject.AddComponent<GameEventsController>();
			InboxController = gameObject.AddComponent<InboxController>();
			DeepLinker = new DeepLink.AppDeepLinker();
			DeepLink.AppDeepLinkDefs.CreateCommands(DeepLinker);

			// Network.
			this.Session = new Net.Session();
			this.Session.OnNetError += (err) => {

				App.Ui.UiMessageBox.OpenMessage("Error", err.Message, err.Resume, true, MessageController.FontType.SMALL);
			};
			this.Session.OnNewWorldVersion += OnNewWorldVersion;
			// The local server and the queue share the same scheduler, so locally simulated server
			// events advance with the same clock as the client.
			this.Session.Queue = new Net.ServerQueue(Session, scheduler, new Net.LocalServer(scheduler, Session), new Net.ServerConnection());
			this.Session.OnUserDesync += OnUserDesync;

			// Steps run in list order: network check, login, profile, texts, game data, user
			// setup. On no connection the message box restarts the whole sequence from the first
			// step.
			this.Session.BootSequence = new Net.BootSequence(new List<Net.BootSequence.StepFactory>
			{
				x => new Net.NetworkCheck(this.Session, x, this, () => {
					App.Ui.UiMessageBox.OpenMessage("", Text.GetText("STR_NO_CONNECTION"), () => {
						this.Session.BootSequence.Boot();
					}, true, MessageController.FontType.NORMAL);
				}),
				x => new Net.Authentication(this.Session, x),
				x => new Net.UserProfileDownloader(this.Session, new Usr.UserProfileFactory(Session), x),
				x => new Net.TextUpdater(this.Session, x),
				x => new Net.DataUpdater(Session, new JSONDataFactory() { Id = DBUtils.GetId() }, x),
                x => new Net.UserFinalizer(this.Session, new Usr.UserFactory(Session, scheduler), x)
			});

            // Handlers run in subscription order: UI is notified before BootFinished is set and
            // before the post-boot coroutine starts.
            this.Session.BootSequence.OnFinished += this.UiManager.OnBootFinished;
            this.Session.BootSequence.OnFinished += () =>
            {
                BootFinished = true;
            };
            
            this.Session.BootSequence.OnFinished += () => 
            {
                StartCoroutine (OnBootFinished());
            };

            // Shorter sequence run when the app returns from pause: network check then profile
            // refresh only.
            this.Session.ResumeSequence = new Net.BootSequence(new List<Net.BootSequence.StepFactory>
            {
                x => new Net.NetworkCheck(this.Session, x, this, () => {
                    App.Ui.UiMessageBox.OpenMessage("", Text.GetText("STR_NO_CONNECTION"), () => {
                        this.Session.ResumeSequence.Boot();
                    }, true, MessageController.FontType.NORMAL);
                }),
                x => new Net.UserProfileRefresher(this.Session, x)
            });
			this.Session.ResumeSequence.OnFinished += this.NotificationManager.OnSessionResume;
			this.Session.ResumeSequence.OnFinished += this.SupportController.RefreshUnreadMessageCount;
			this.Session.ResumeSequence.OnFinished += this.InboxController.ResumeFromSuspend;
			this.Session.ResumeSequence.OnFinished += this.InboxController.CheckInbox;

			var options = new Options();
			options.Init();
			GameOptions = options;
        }

        private void UnregisterEvents()
        {
            Session.User.Events = null;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        static Root CreateInstance()
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Lib/Root"));
            return go.GetComponent<Root>();
        }

        #endregion   

		#region Utils and callbacks

		void Update()
        {
            SystemTime.UpdateFrametime();
			// Each scheduled action gets the frame time in milliseconds from SystemTime.
			scheduler.Update(SystemTime.UtcFrameTime);
        }

        /// <summary>
        /// Marks the game as performing exit procedures.
        /// </summary>
        protected void OnApplicationQuit()
        {
            Lib.Anal.AnalyticsManager.Instance.SessionEnd();
            IsQuitting = true;
        }

        /// <summary>
        /// User focuses the game.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Resume sequence only runs after a full boot; a resume during boot is ignored here.
            Lib.Anal.AnalyticsManager.Instance.SessionPause(pauseStatus);
            if (pauseStatus)
            {
                // paused
            }
            else if (BootFinished)
            {
                this.Session.ResumeSequence.Boot();
            }
        }

        public static bool IsQuitting
        {
            // Also true when no Root exists, so callers treat a missing Root as quitting.
            get { return isQuitting || instance == null; }
            set { isQuitting = value; }
        }

        public static string GetClientVersionTxt(bool withServerType = false)
        {
            var txt = "Ver. " + Version_Platform.Version() + "(" + Version_Platform.BundleCode() + ")";
            if (withServerType)
            {
                // Server type text is always "live".
                var serverType = " - ";
                serverType += "live";
                txt += serverType;
            }
            return txt;
        }

		#endregion

		#region Network

        /// <summary>
        /// Only affects boot if set to false before Awake runs; after Boot starts it has no effect.
        /// </summary>
        public void CanBoot(bool canBoot)
        {
            this.canBoot = canBoot;
        }

        void OnNewWorldVersion(string newVerison, Net.Session.WorldChangeHandling handling)
        {
            // A new world version only keeps its restart if boot already finished; during boot the
            // restart is cancelled.
            handling.CancelRestart |= !BootFinished;
        }

        /// <summary>
        /// The user was changed, i.e. new authentication took place.
        /// </summary>
        void OnUserDesync()
        {
            // After boot the player is warned before restarting; during boot the restart is
            // immediate.
            if (BootFinished)
            {
                App.Ui.UiMessageBox.OpenMessage("", this.Text.GetText("STR_WARNING_USER_CHANGED"), () => {
                    this.Restart();
                }, true, MessageController.FontType.NORMAL);
            }
            else
            {
                this.Restart();
            }
        }

		#endregion

		#region Coroutines

		private System.Collections.IEnumerator OnPostBuiltInAssetBundles()
        {
			yield return StartCoroutine(Sound.LoadSoundDef());
			yield return StartCoroutine((this.UiManager.Fonts as Lib.IUpdatable).UpdateMe());
        }

        /// <summary>
        /// For all things that require the User to be downloaded already!
        /// </summary>
        private System.Collections.IEnumerator OnBootFinished()
        {
			// To set initial progress numbers
	        App.Vis.LevelLoadingVisual.SetClientAndUserID();

            // Registered here rather than in Init because User exists only after the boot
            // sequence.
            RestartAction += UnregisterEvents;


			// Facebook SDK survives restarts as a persistent object, so it is initialised only
			// once per app run.
			if (!Facebook.Unity.FB.IsInitialized)
			{
				var appId = Version_Platform.Test() ? "FACEBOOK_TEST_APP_ID" : "FACEBOOK_APP_ID";
				Facebook.Unity.FB.Init(appId, true, true, true, false, true, null, "en_US", null, () => {
					Facebook.Unity.FB.ActivateApp();
				});
			}

			// Register for and create a local notification storage, requires user
			this.NotificationManager.Init();

			// Push permission is asked at boot unless already registered or the experiment defers
			// it.
			if (!this.NotificationManager.Registered && !Experimentation.Passes("ask_for_push_permission_later"))
			{
				this.NotificationManager.Register();
			}

			// AppsFlyer
			AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY");
			AppsFlyer.setCustomerUserID(this.Session.UserId);

			this.SupportController.Init(this.Session.UserId);
			this.IapController.Init();
			this.AdController.Init();
			this.GameEventsController.Init();
			this.InboxController.Init();
			Lib.Anal.AnalyticsManager.Instance.SessionStart(this.Session.UserId);

	        // Pool root is created per boot and kept across scene loads; restart destroys it with
	        // other non-persistent objects.
	        Root.Instance.Res.ObjectPool.PoolTransform = new GameObject("ObjectPool").transform;
	        DontDestroyOnLoad(Root.Instance.Res.ObjectPool.PoolTransform);

			// Shows the loading window to show remaning assets downloading.
			App.Vis.LevelLoadingVisual.Show(true, false, true, false);
	        
			/// 80% progress is after user downloading is done.
			Res.ABundles.AssetBundlesDownloader.Init(Res);
			yield return StartCoroutine(Res.ABundles.AssetBundlesDownloader.Download());
			// Progress goes to 80 after bundle download and 100 after sounds and fonts load.
			App.Vis.LevelLoadingVisual.SetProgress(80f, 40f);
			yield return StartCoroutine(OnPostBuiltInAssetBundles());
			App.Vis.LevelLoadingVisual.SetProgress(100f, 50f);
			yield return 0;

			// After all bundles downloaded and maps init, load the firstMap.
			// load the first Map after every downloads are done
			bool loadScene = true;
			// When a tutorial mission is pending the tutorial flow loads its own scene and the map
			// load is skipped.
			if (this.UiManager.Tutorial.FlowV2.CanStartNextTutMission())
			{
				this.UiManager.Tutorial.FlowV2.StartFlow(true);
				
				// if the Tutorial Flow is Starting, it will load the Scene.
				loadScene = false;
			}

			if (loadScene)
			{
				UiManager.EventDispatcher.Register(OnUiEvent);
				UiManager.LoadScene(this.firstSceneToLoad, null, false, NotificationManager.PerformNotificationDeeplink, false, "Battle");
			}
		}

		void OnUiEvent(Lib.Ui.Evt.Event evt)
		{
			if (evt.Type == Lib.Ui.Evt.Types.UiSceneLoaded)
			{
				// Loading screen stays until the first map scene reports loaded, then this handler
				// unregisters itself.
				if (evt.Param.Equals(this.firstSceneToLoad))
				{
					UiManager.EventDispatcher.Unregister(OnUiEvent);
					App.Vis.LevelLoadingVisual.Hide();
				}
			}
		}

		#endregion
	}
}
