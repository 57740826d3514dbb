/*
 * Central UI hub that builds the shared UiContext, the UI factory, the font manager and the window
 * manager, and then drives scene changes. LoadScene records the request in UiState, stores the
 * parameters, pushes payload data keyed by scene name and starts LoadSceneCoroutine. That
 * coroutine shows a transition, leaves the current scene and loads either the target or an
 * intermediate loading scene. After Unity finishes a load, OnLevelWasLoaded runs
 * ContinueLevelLoading, which enters the new scene's UI, moves on to the real target if one is
 * pending, and finally runs the finish callback, opens any requested window and hides the
 * transition. Init must run before any other member, since it creates the collections, factory and
 * state they use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib.Ui;
using Lib.Ui.Comp;
using Core;

namespace Lib.Ui
{
    /// <summary>
    /// Also acts as the component resolver placed in the context. It keeps every scene UI and main
    /// frame it creates in Controllers, so they can be found by type or name and removed when a
    /// scene is left.
    /// </summary>
    public class UiManager :  MonoBehaviourGod, IComponentResolver, IUiManager
    {
        /// <summary>
        /// Holds objects that outlive scene changes; SetEnvironment fills it once during Init.
        /// </summary>
        public class Environment
        {
            public Lib.Ui.Comp.SceneCanvas SceneCanvas;
        }
        
        UiContext context;
        public UiContext Context{ get{ return context;}}
        
        public IWindowManager WindowManager { get; set; }

        public Environment Env { get; set; }
        public SceneState CurrentSceneState { get; private set; }
        public Lib.Ui.Evt.IEventDispatcher EventDispatcher { get; private set; }
        public Lib.Ui.Fnt.IFontManager Fonts { get; private set; }
        public List<Controller> Controllers { get; private set; }
        public App.Vis.Eff.IEffectManager Effects { get; set; }
                
        public App.Tut.Tutorial Tutorial { get; set; }
        public UiState UiState { get; private set; }

        public ResourceLists Resources { get; set; }
        
        // Action Events
        public System.Action OnTransitionInFinished { get; set; }
        public System.Action OnTransitionOutFinished { get; set; }
        /// <summary>
        /// Raised by LoadScene with the scene name, the data and whether a transition is used. Init
        /// subscribes UiState to it, so each accepted scene request is recorded in the session
        /// history.
        /// </summary>
        public System.Action<string, object, bool> LevelSceneCalledAction { get; set; }
        /// <summary>
        /// Replaced, not added to, by every LoadScene call with that call's OnFinished, and invoked
        /// once the final target scene has been entered.
        /// </summary>
        public System.Action LevelLoadingFinishedAction { get; set; }
        
        private App.Vis.IUiBattleFactory UiBattleFactory { get; set; }
        
        private UiConfig Config { get; set; }
        private IUIFactory Factory { get; set; }

        private Animator Animator { get; set; }

        /// <summary>
        /// Order matters here: the factory must exist before SetEnvironment uses it, and the window
        /// manager and UiState must exist before their event handlers are attached at the end.
        /// </summary>
        public void Init(UiConfig config)
        {
            EventDispatcher = new Lib.Ui.Evt.EventDispatcher ();
            Controllers = new List<Controller>();

            Config = config;

            context = new UiContext()
            {
                TextManager = App.Root.Instance.Text,
                Fonts = this.Fonts,
                ResourceManager = App.Root.Instance.Res,
                SoundManager = App.Root.Instance.Sound,
                ComponentResolver = this,
                Log = new Dbg.DefaultLogger ()
            };
            // The factory is parented under this object and initialised with the context, and the
            // context is then given the factory in return.
            UiFactory uiFactory = UiFactory.CreateUiFactoryInstance();
            uiFactory.transform.SetParent(transform);
            uiFactory.Init(context, config);
            Factory = uiFactory;

            Resources = config.Resources;

            context.Factory = uiFactory;
            
            App.Vis.UiBattleFactory.Config uiBattleFactoryConfig = new App.Vis.UiBattleFactory.Config()
            {
                UnitPath = "Prefabs/Battle/Units/Prototypes/",
                UiUnitPath = "Prefabs/Battle/Units/UiPrototypes/",
                CharPath = "Prefabs/Battle/Characters/Prototypes/"
            };
            UiBattleFactory = new App.Vis.UiBattleFactory(uiBattleFactoryConfig, context);
            context.UiBattleFactory = UiBattleFactory;

            // SetEnvironment creates the scene canvas through Factory, so Factory has to be
            // assigned above first.
            Env = new Environment();
            SetEnvironment();

            Lib.Ui.Fnt.FontManager fontManager = UiFactory.CreateFontManagerInstance();
            fontManager.Init(App.Root.Instance.Res.LoadPrefab("Prefabs/Ui/Fnt/FontDb").GetComponent<Lib.Ui.Fnt.FontDb>());
            fontManager.transform.SetParent(transform);
            this.Fonts = fontManager;
            App.Root.Instance.Res.ABundles.AssetBundlesDownloader.Updatables.Add(fontManager);
            
            WindowManager windowManager = UiFactory.CreateWindowManagerInstance();
            windowManager.Init(this, context);
            windowManager.transform.SetParent(transform);
            this.WindowManager = windowManager;
            context.WindowManager = this.WindowManager;

            Animator = GetComponent<Animator>();
            Effects = new App.Vis.Eff.EffectManager(null, new App.Vis.Eff.EffectManager.Config());
            UiState = new UiState();

            // UiState
            LevelSceneCalledAction += (string name, object data, bool useTransition) =>
            {
                // Each scene request pushes a new session onto UiState. Windows opened and closed
                // afterwards are recorded against that newest session through the two handlers
                // below.
                UiState.OnSceneOpen(name, new UiState.Scene.Params() { Data = data, WithTransition = useTransition } );
            };
            WindowManager.ActionOpenWindowCalled += delegate(string name, object param, bool addBG, bool toFrontLayer)
            {
                UiState.OnWindowOpen(name, new UiState.Window.Params() { Param = param, AddBG = addBG, ToFrontLayer = toFrontLayer } );
            };
            WindowManager.ActionCloseWindowCalled += delegate(string name)
            {
                UiState.OnWindowClose(name);
            };
        }

        /// <summary>
        /// Name of Unity's active scene; during a loading-scene hop this is the loading scene
        /// rather than the requested target.
        /// </summary>
        public string CurrentScene()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Reloads the scene one step back in UiState, then reopens the windows recorded as open
        /// there, in their original order. With fewer than two recorded sessions it only calls
        /// fallback. The reload fires LevelSceneCalledAction, so the restored scene is recorded as
        /// a new session: history [A, B] becomes [A, B, A], trimmed to [B, A], so a second call
        /// returns to B. If a load is already running, LoadScene ignores the request and onFinished
        /// never runs.
        /// </summary>
        public void RestorePreviousScene(System.Action fallback, System.Action onFinished = null)
        {
            UiState.SceneSession previousSession = UiState.PreviousSceneSession();
            if (previousSession != null)
            {
                // Load previous scene
                LoadScene(previousSession.Scene.Name, previousSession.Scene.Param.Data, previousSession.Scene.Param.WithTransition,
                        delegate 
                        {
                            // Open windows from previous state
                            for (int i = 0; i < previousSession.Windows.Count; i++)
                            {
                                UiState.Window window = previousSession.Windows[i];
                                // Each window is reopened with its stored parameters and true as
                                // the last argument; onFinished runs only after all of them have
                                // been requested.
                                WindowManager.OpenWindow(window.Name, window.Param.Param, window.Param.AddBG, window.Param.ToFrontLayer, true);
                            }

                            // on load finished
                            if (onFinished != null)
                                onFinished();
                        },
                        false, string.Empty);
            }
            else
            {
                fallback();
            }
        }
        /// <summary>
        /// Must run after the session user exists, because it copies the user into the context and
        /// only then builds the tutorial from that context.
        /// </summary>
        public void OnBootFinished()
        {
            // User
            context.User = App.Root.Instance.Session.User;
            Tutorial = new App.Tut.Tutorial();
            Tutorial.Init(App.Tut.RCTutorial.Create(context));
        }

        /// <summary>
        /// The transition covers the old scene before it is left, so the teardown of its UI is
        /// hidden. When the target's state has LoadingSceneFlag, the loading scene is loaded
        /// instead, and the target name is parked in continueLoadSceneName for
        /// ContinueLevelLoading. If an asset bundle matching the lower-cased scene name exists, it
        /// is loaded before the scene itself.
        /// </summary>
        private IEnumerator LoadSceneCoroutine(string sceneName)
        {
            // Find returns null when no configured state has this name.
            SceneState sceneState = Config.StateMachinesBehavs.Find( (SceneState x) => x.StateName == sceneName);

            // The transition mode comes from the parameters stored by LoadScene; with no
            // transition, the old scene is left and replaced without a cover.
            if (loadSceneParams.UsedTransition != null)
                yield return StartCoroutine(this.ShowTransition(this.loadSceneParams.UsedTransition.Mode));

            // leave current scene
            yield return StartCoroutine(this.LeaveScene(Config.StateMachinesBehavs.Find(state=>state.StateName == Application.loadedLevelName)));

            // Load Scene
            string loadSceneName = sceneName;

            // Load Loading Scene first
            if(sceneState.LoadingSceneFlag)
            {
                loadSceneName =  App.Ui.RCUiConfig.Scene.Loading;
                continueLoadSceneName = sceneName;
            }
            Lib.Res.Ab.AssetBundleResult abResult = null;
            bool abExists = App.Root.Instance.Res.ABundles.ExistsAssetBundle(loadSceneName.ToLower(), out abResult, true);
            if (abExists)
            {
                yield return StartCoroutine(
                                App.Root.Instance.Res.ABundles.LoadBundleCoroutine( loadSceneName.ToLower(), 
                                                                                    ab=>{ },
                                                                                    msg=>{ }));
            }

            // Single-mode load: Unity destroys the current scene's objects and later calls
            // OnLevelWasLoaded, which continues the sequence in ContinueLevelLoading.
            UnityEngine.SceneManagement.SceneManager.LoadScene(loadSceneName);
            yield return 0;
        }

        /// <summary>
        /// Converts the older argument list into a LoadSceneParam; withTransition maps to a
        /// transition with mode "FadeInFadeOut", otherwise to no transition.
        /// </summary>
        [System.Obsolete("This Method is obsolete. Use LoadScene(LoadSceneParam param) instead.")]
        public void LoadScene(string scene, object data = null, bool withTransition = true, System.Action onFinished = null, bool manualTransitionHide = false, string mainFrameSection = "")
        {
            this.LoadScene(scene, new LoadSceneParam() { Data = data, UsedTransition = withTransition ? new LoadSceneParam.Transition("FadeInFadeOut") : null, OnFinished = onFinished, ManualTransitionHide = manualTransitionHide, MainFrameSection = mainFrameSection	 });
        }

        /// <summary>
        /// Loads a scene additively and calls onFinished once Unity reports the operation done,
        /// without touching UiState, isLoading or the stored load parameters.
        /// </summary>
        public void LoadSceneAsync(string sceneName, System.Action onFinished = null)
        {
            StartCoroutine (LoadSceneAsync_Internal (sceneName, onFinished));
        }

        private IEnumerator LoadSceneAsync_Internal(string sceneName, System.Action onFinished = null)
        {
            AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            yield return op;

            if (onFinished != null)
                onFinished ();
        }

        /// <summary>
        /// Set by LoadScene and cleared in OnLevelWasLoaded; while it is set, further LoadScene
        /// calls return without doing anything.
        /// </summary>
        private bool isLoading;
        private LoadSceneParam loadSceneParams;
        /// <summary>
        /// Target scene remembered while the intermediate loading scene is shown; null or empty
        /// means the current load is the final one.
        /// </summary>
        private string continueLoadSceneName;
        /// <summary>
        /// Entry point for scene changes. The state history is updated before the load starts. Data
        /// goes into PersistentData under the target scene name, and EnterScene pops it when that
        /// scene's UI is built, so it survives the loading-scene hop.
        /// </summary>
        public void LoadScene(string scene, LoadSceneParam param)
        {
            if (isLoading)
                return;

            if (LevelSceneCalledAction != null)
                LevelSceneCalledAction(scene, param.Data, param.UsedTransition != null);

            isLoading = true;
            this.loadSceneParams = (param == null) ? new LoadSceneParam() : param;
            this.LevelLoadingFinishedAction = param.OnFinished;
            
            if (param.Data != null)
                App.Root.Instance.PersistentData.PushData(scene, param.Data);

            StartCoroutine(LoadSceneCoroutine(scene));
        }
        /// <summary>
        /// Creates the scene canvas once and marks it DontDestroyOnLoad, so it outlives single-mode
        /// scene loads. Its WindowBackground is looked up among its children.
        /// </summary>
        private void SetEnvironment()
        {
            Lib.Ui.Comp.SceneCanvas sceneCanvas = Factory.Create<Lib.Ui.Comp.SceneCanvas>("SceneCanvas");

            DontDestroyOnLoad(sceneCanvas.gameObject);
            
            Env.SceneCanvas = sceneCanvas;
            Env.SceneCanvas.WindowBackground = Env.SceneCanvas.transform.GetComponentInChildren<WindowBackground>();
        }

        /// <summary>
        /// Runs after each scene load and enters the state matching the active scene name. If a
        /// target is pending, this is the loading scene: the target is loaded, the pending name is
        /// cleared so the next pass takes the final branch, and the loading state is left.
        /// Otherwise this is the target: the finish callback runs, the requested window opens, and
        /// the transition is hidden unless ManualTransitionHide leaves that to the caller.
        /// </summary>
        private IEnumerator ContinueLevelLoading()
        {
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            new Lib.Ui.Evt.Event (Lib.Ui.Evt.Types.SceneLoaded, sceneName, null).Send();

            yield return StartCoroutine(EnterScene(Config.StateMachinesBehavs.Find(state=>state.StateName == sceneName)));

            yield return 0;
            if(!string.IsNullOrEmpty(continueLoadSceneName))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(continueLoadSceneName);
                continueLoadSceneName = null;

                yield return StartCoroutine(LeaveScene(Config.StateMachinesBehavs.Find(state=>state.StateName == App.Ui.RCUiConfig.Scene.Loading)));
            }
            else
            {
                // With both a transition and a window to open, the cover is faded to dark before
                // the callback runs and the window is opened.
                if (loadSceneParams != null && loadSceneParams.UsedTransition != null && loadSceneParams.OpenWindow != null)
                    yield return StartCoroutine (FadeTransition (true));

                if (this.LevelLoadingFinishedAction != null)
                    this.LevelLoadingFinishedAction();

                // Open window if wanted
                if(loadSceneParams != null && loadSceneParams.OpenWindow != null)
                    this.WindowManager.OpenWindow(loadSceneParams.OpenWindow.Name, loadSceneParams.OpenWindow.Param, loadSceneParams.OpenWindow.AddBg);

                if (loadSceneParams != null && loadSceneParams.UsedTransition != null && !loadSceneParams.ManualTransitionHide)
                    yield return StartCoroutine(this.HideTransition());
            }
        }

        /// <summary>
        /// Unity's per-load callback. isLoading is cleared on every load, including the
        /// intermediate loading scene, so the guard in LoadScene lifts before the target scene
        /// arrives.
        /// </summary>
        private void OnLevelWasLoaded (int level)
        {
            StartCoroutine (ContinueLevelLoading ());

            isLoading = false;
        }
        
        /// <summary>
        /// Builds the UI for a scene state. States with no SceneUi are skipped entirely:
        /// CurrentSceneState is not updated and their pushed data is not popped. Otherwise the
        /// controller is created through the factory coroutine, registered, parented under the
        /// bottom panel and given main-frame handling, where DestroyMainFrame wins over
        /// ShowMainFrame. It is then initialised with the popped data, or without arguments when
        /// none was pushed.
        /// </summary>
        private IEnumerator EnterScene(SceneState state)
        {
            if (state == null)
                yield break;

            if (!string.IsNullOrEmpty(state.SceneUi))
            {
                CurrentSceneState = state;

                object data = App.Root.Instance.PersistentData.PopData(state.StateName);

                UiSceneController sceneUi = null;
                yield return StartCoroutine(Factory.CreateCoroutine<UiSceneController>((UiSceneController obj) => {sceneUi = obj;}, state.SceneUi));
                sceneUi.InjectUiContext(context);
                Controllers.Add(sceneUi);
                sceneUi.View.SetParent(Env.SceneCanvas.BottomPanel);

                // MainFrame handling
                if(state.DestroyMainFrame)
                    this.DestroyMainFrame();
                else if(state.ShowMainFrame)
                    this.ShowMainFrame(this.loadSceneParams.MainFrameSection);

                // Pass data
                if (data == null)
                    sceneUi.Init();
                else
                    sceneUi.Init(data);

                if (!string.IsNullOrEmpty(state.MusicName))
                    context.SoundManager.PlayMusic(state.MusicName);

                // Sent after Init, so listeners see a fully initialised scene UI.
                new Lib.Ui.Evt.Event (Lib.Ui.Evt.Types.UiSceneLoaded, state.StateName, null).Send();
            }
        }
        /// <summary>
        /// Waits for the music fade to finish before any teardown. It then finds the controller
        /// whose Name equals SceneUi, calls its LeaveScene hook, unregisters it and destroys its
        /// object. The state must not be null.
        /// </summary>
        private IEnumerator LeaveScene(SceneState state)
        {
            // Stop music
            if (state.StopMusicOnLeave)
            {
                bool musicFadeFinished = false;
                context.SoundManager.StopMusic(true, ()=>{musicFadeFinished = true;});
                // Polls once per frame until StopMusic's completion callback has run.
                while(!musicFadeFinished)
                    yield return 0;
            }

            if (!string.IsNullOrEmpty(state.SceneUi))
            {
                UiSceneController sceneController = Controllers.Find(x=>x.Name.Equals(state.SceneUi)) as UiSceneController;
                GameObject uiScene = null;
                if(sceneController != null)
                    uiScene = sceneController.gameObject;
                if(sceneController != null)
                {
                    sceneController.LeaveScene();
                    Controllers.Remove(sceneController);
                }

                if(uiScene != null)
                    GameObject.Destroy(uiScene.gameObject);
            }
        }

        /// <summary>
        /// Makes a GameObject draw in its own sort order on the "UI" sorting layer while staying
        /// clickable. An existing Canvas is reused but its sorting settings are overwritten, and a
        /// CanvasGraphicRaycaster is added only if one is missing.
        /// </summary>
        public Canvas InsertCanvas(GameObject obj)
        {
            Canvas canvas = obj.GetComponent<Canvas>();
            if (canvas == null)
                canvas = obj.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            CanvasGraphicRaycaster graphicRaycaster = obj.GetComponent<CanvasGraphicRaycaster>();
            if (graphicRaycaster == null)
                obj.AddComponent<CanvasGraphicRaycaster>();

            return canvas;
        }
        /// <summary>
        /// Reports whether go belongs to the UI currently in front. If the window manager reports
        /// an actual window, only that window's hierarchy counts, including its own object, so
        /// scene UI returns false while a window is up. Otherwise the first registered
        /// UiSceneController's hierarchy is searched; with neither, the result is false.
        /// </summary>
        public bool IsComponentActive(GameObject go)
        {
            WindowController wc = WindowManager.GetActualWindow();
            if(wc != null)
            {
                Transform[] transforms = wc.GetComponentsInChildren<Transform>();
                return System.Array.Find(transforms, x=>object.ReferenceEquals(x.gameObject, go)) != null;
            }

            Controller sceneController = Controllers.Find(x=>x is UiSceneController);
            if(sceneController != null)
            {
                Transform[] transforms = sceneController.GetComponentsInChildren<Transform>();
                return System.Array.Find(transforms, x=>object.ReferenceEquals(x.gameObject, go)) != null;
            }

            return false;
        }
        /// <summary>
        /// Looks for an EventSystem only on this object; when none is attached, the call does
        /// nothing.
        /// </summary>
        public void EnableEventSystem(bool enable)
        {
            UnityEngine.EventSystems.EventSystem eventSystem = GetComponent<UnityEngine.EventSystems.EventSystem>();
            if(eventSystem != null)
                eventSystem.enabled = enable;
        }
        #region ActionLoading
        public void ShowNetActionLoading(bool invisibleMode = false)
        {
            Env.SceneCanvas.NetActionLoading.Show(invisibleMode);
        }
        public void HideNetActionLoading()
        {
            Env.SceneCanvas.NetActionLoading.Hide();
        }
        #endregion
        #region transition

        private Lib.Ui.Comp.TransitionBackground transitionBg;
        /// <summary>
        /// Blocks input by disabling the event system, creates the transition cover if none exists,
        /// and plays its show animation on the top canvas. The window background's alpha is set to
        /// 0 only after the cover is fully shown, and OnTransitionInFinished fires one frame later.
        /// </summary>
        public IEnumerator ShowTransition(string mode)
        {
            EnableEventSystem(false);

            if(transitionBg == null)
                transitionBg = Factory.Create<Lib.Ui.Comp.TransitionBackground>("TransitionBackground");
            transitionBg.SetParent(Env.SceneCanvas.TopCanvas.transform as RectTransform);
            
            WindowBackground winBg = Env.SceneCanvas.WindowBackground;
            
            yield return StartCoroutine(transitionBg.Show(mode));

            if(winBg != null)
                winBg.SetAlpha(0);

            yield return 0;

            if (OnTransitionInFinished != null)
                OnTransitionInFinished();
        }
        public IEnumerator FadeTransition(bool toDark)
        {
            if(transitionBg != null)
                yield return StartCoroutine(transitionBg.FadeCoroutine(toDark));
        }
        /// <summary>
        /// Re-enables input first, even when no cover exists. After the hide animation and one more
        /// frame, the cover is destroyed and the field cleared, so the next ShowTransition builds a
        /// fresh one. OnTransitionOutFinished fires only when a cover was present.
        /// </summary>
        public IEnumerator HideTransition()
        {
             EnableEventSystem(true);
            
            if(transitionBg != null)
            {
                yield return StartCoroutine(transitionBg.Hide());

                yield return 0;
                if(transitionBg != null && transitionBg.gameObject != null)
                {
                    DestroyImmediate(transitionBg.gameObject);
                    transitionBg = null;
                }

                if (OnTransitionOutFinished != null)
                    OnTransitionOutFinished();	
            }
        }
        #endregion
        /// <summary>
        /// Returns the first registered controller of type T, or null if there is none.
        /// </summary>
        public T GetController<T>() where T : Controller
        {
            return Controllers.Find(x=>x is T) as T;
        }
        /// <summary>
        /// Matches Controller.Name exactly; returns null when nothing matches.
        /// </summary>
        public Controller GetController(string name)
        {
            return Controllers.Find(x=>x.Name == name);
        }

        /// <summary>
        /// Searches the whole scene for a MainFrameController and creates one only if none is
        /// found. A created frame is registered and configured with the config's handler, the
        /// content factory and the requested section. A found frame is reused as it is, so
        /// mainFrameSection does not reach it, but it is always activated.
        /// </summary>
        private void ShowMainFrame(string mainFrameSection)
        {
            Controller mfc = FindObjectOfType<MainFrameController>();
            if(mfc == null)
            {
                MainFrameController mainFrame = Factory.Create<MainFrameController>(string.Empty);
                mainFrame.InjectUiContext(context);

                mainFrame.View.SetParent(Env.SceneCanvas.MiddlePanel);
                Controllers.Add(mainFrame);

                mainFrame.Set(Config.MainFrameHandler, Config.MainFrameContentFactory, new MainFrameController.LocalContext() { UiManager = this }, mainFrameSection);

                mfc = mainFrame;
            }
            mfc.gameObject.SetActive(true);
        }
        /// <summary>
        /// Removes and destroys the controller registered under the name "MainFrame"; if there is
        /// none, nothing happens.
        /// </summary>
        private void DestroyMainFrame()
        {
            Controller mfc = GetController("MainFrame");
            if(mfc != null)
            {
                Controllers.Remove(mfc);
                Destroy(mfc.gameObject);
            }
        }



        
        /// <summary>
        /// Raised about once a second of game time, for countdowns shown in the UI.
        /// </summary>
        public System.Action OnTimerTick;
        /// <summary>
        /// Starts at 0, so the first Update fires a tick immediately.
        /// </summary>
        private float nextTimerTick;

        private void Update()
        {
            Effects.Update();

            // The next tick is scheduled from the current time, not from the previous tick, so
            // frame lag accumulates: a tick handled at 3.04 s schedules the next for 4.04 s.
            // Time.time is scaled, so no ticks arrive while the time scale is 0.
            if (UnityEngine.Time.time >= nextTimerTick)
            {
                nextTimerTick = UnityEngine.Time.time + 1f;
                if (OnTimerTick != null)
                    OnTimerTick();
            }
        }
    }
}
