/*
 * Boots this mode as the single persistent root. Awake keeps the first instance and destroys later
 * copies. Init creates the Root services in dependency order and starts a boot coroutine that
 * loads sound definitions and fonts before opening the landing scene. Two keyboard controllers for
 * players 0 and 1 are created and survive scene loads. Each frame, Update advances the frame time
 * and drives the scheduler. The loading visual shown at boot is hidden only when the UI reports
 * that the landing scene has loaded.
 */
using UnityEngine;

using Lib;
using App.Net;
using App.Db;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Res;
using Lib.Snd;
using Lib.Ui.Evt;
using App.Vis;

namespace App.WthOMat
{
    public class WthOMatRoot : Root
    {
        public IWthOMatController Player1Controller { get; private set; }
        public IWthOMatController Player2Controller { get; private set; }

        protected override void Awake()
        {
            // Only the first root runs Init; any later copy destroys itself.
            if (Root.instance == null)
            {
                Root.instance = this;
                Init();
            }
            else if (Root.instance != this)
            {
                // Destroys the whole duplicate game object, not just this component.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Each controller gets its own object kept across scene loads. The component is added,
        /// fetched back and initialised with its player index, so player 1 gets the top-row keys
        /// and player 2 the bottom row.
        /// </summary>
        private void InitControllers()
        {
            var controller1GameObject = new GameObject("Player1Controller");
            DontDestroyOnLoad(controller1GameObject);
            controller1GameObject.AddComponent<WthOMatKeyboardController>();
            Player1Controller = controller1GameObject.GetComponent<WthOMatKeyboardController>();
            ((WthOMatKeyboardController)Player1Controller).Init(0);

            var controller2GameObject = new GameObject("Player2Controller");
            DontDestroyOnLoad(controller2GameObject);
            controller2GameObject.AddComponent<WthOMatKeyboardController>();
            Player2Controller = controller2GameObject.GetComponent<WthOMatKeyboardController>();
            ((WthOMatKeyboardController)Player2Controller).Init(1);
        }

        public override void Init()
        {
            // Keeps the root, and everything later parented under it, across scene loads.
            DontDestroyOnLoad(gameObject);
            InitControllers();

            Application.targetFrameRate = 30;
            Device = new DeviceInfo();
            RCDeviceInfoInit.Init(Device);

            DataSaver = new PlayerPrefDataSaver();

            var persistentData = Lib.PersistentData.CreateInstance();
            persistentData.transform.SetParent(transform);
            PersistentData = persistentData;

            Experimentation = new Experimentation();

            Session = new Session();

            var session = Session;

            var dataProvider = new JSONDataFactory();
            dataProvider.Id = DBUtils.GetId();

            // The updater receives an empty callback and null as its last argument.
            var dataUpdater = new DataUpdater(
                                  session, 
                                  dataProvider, 
                                  (x) => {},
                                  null);
            dataUpdater.Start();
            // WthOMatDummyUser iterates Session.Data's units in its constructor, so the data must
            // be filled by the time Start returns.
            Session.User = new WthOMatDummyUser(Session.Data);


            // Update calls scheduler.Update. Init runs from Awake, before the first Update, so the
            // scheduler already exists by then.
            scheduler = new Scheduler();

            var frameUpdater = (new GameObject("EndFrameScheduler")).AddComponent<FrameUpdater>();
            frameUpdater.transform.SetParent(transform);
            FrameUpdater = frameUpdater;

            // Created before the async factory and the sound, text and UI managers, which each
            // take Res.
            var resourceManager = ResourceManager.CreateInstance();
            resourceManager.transform.SetParent(transform);
            Res = resourceManager;

            var asyncFactory = new GameObject("AsyncFactory");
            asyncFactory.transform.SetParent(transform);
            AsyncFactory = asyncFactory.AddComponent<AsyncResourceFactory>();
            AsyncFactory.Init( Res);
            AsyncFactory.ConnectToSpriteCaches(RCMenuCache.CachedSections);

            var soundManager = SoundManager.CreateInstance();
            soundManager.transform.SetParent(transform);
            Sound = soundManager;
            Sound.Init("Prefabs/Snd/UiSoundDefs", Res);
            // The sound and text managers are both registered as updatables on the asset bundle
            // downloader.
            Res.ABundles.AssetBundlesDownloader.Updatables.Add(soundManager);

            var textManager = new TextManager();
            var currentLanguage = Application.systemLanguage.ToString();
            // Passes the system language as the current language and English as the second
            // argument.
            textManager.Init(currentLanguage, SystemLanguage.English.ToString());
            Text = textManager;
            Res.ABundles.AssetBundlesDownloader.Updatables.Add(textManager);

            UiManager = UiFactory.CreateUiManagerInstance();
            UiManager.transform.SetParent(transform);
            // The UI manager is initialised with a configuration built from the resource manager
            // created above.
            UiManager.Init(WthOMatRCUiConfig.Create(Res));

            StartCoroutine(OnBootFinished());
        }

        public void Quit()
        {
            Application.Quit ();
        }

        /// <summary>
        /// Clears the shared instance only when it points at this root, so destroying a duplicate
        /// leaves the live root in place.
        /// </summary>
        void OnDestroy()
        {
            if (Root.instance == this)
            {
                Root.instance = null;
            }
        }

        void OnApplicationQuit()
        {
            Root.IsQuitting = true;
        }

        void Update()
        {
            // Updates the frame time first, so the scheduler runs against this frame's UTC time.
            SystemTime.UpdateFrametime();
            scheduler.Update( SystemTime.UtcFrameTime );
        }
        #region callbacks

        System.Collections.IEnumerator OnPostBuiltInAssetBundles()
        {
            // Loads the sound definitions, then updates the fonts; each finishes before the next
            // starts.
            yield return StartCoroutine(Sound.LoadSoundDef());
            yield return StartCoroutine((UiManager.Fonts as IUpdatable).UpdateMe());
        }

        System.Collections.IEnumerator OnBootFinished()
        {
            LevelLoadingVisual.Show(true, false, true, false);

            // The pool's parent object is kept across scene loads by its own call, because it is
            // not parented under the root.
            Root.Instance.Res.ObjectPool.PoolTransform = new GameObject("ObjectPool").transform;
            DontDestroyOnLoad(Root.Instance.Res.ObjectPool.PoolTransform);

            LevelLoadingVisual.SetProgress(80.0F, 40.0F);
            yield return StartCoroutine(OnPostBuiltInAssetBundles());

        
            LevelLoadingVisual.SetProgress(100.0F, 50.0F);    
            // it is here to give it chance to load
            yield return 0;

            // Registers for UI events before starting the landing scene load, so the scene-loaded
            // event can reach OnUiEvent.
            UiManager.EventDispatcher.Register(OnUiEvent);
            UiManager.LoadScene(WthOMatRCUiConfig.Scene.WthOMatLanding, null, false, null, false, "Battle");

        }

        void OnUiEvent( Lib.Ui.Evt.Event evt)
        {
            // Reacts only to the landing scene being loaded. It then unregisters, so later scene
            // loads no longer reach this handler, and hides the loading visual shown at boot.
            if (evt.Type == Types.UiSceneLoaded && evt.Param.Equals(WthOMatRCUiConfig.Scene.WthOMatLanding))
            {
                UiManager.EventDispatcher.Unregister(OnUiEvent);

                LevelLoadingVisual.Hide();
            }
        }

        #endregion

    }
}
