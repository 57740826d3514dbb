/*
 * Sets up and drives the battle scene's camera and background. Init runs as a coroutine: it builds
 * the BattleCam with limits between the left and right edge objects, wires a TouchManager to a
 * BattleEnvHandler, shifts and culls the background layers, and builds the cut scene context. With
 * reinit true it keeps the existing camera, handler and layers and only refreshes the parameters,
 * edge positions and that context. SetInitialView then starts a boss intro or a camera-start cut
 * scene on CutSceneActivityManager, and Update ticks input, camera, cut scenes and handler inertia
 * once Init has run.
 */
namespace App.Vis
{
    using App.Battle.Components;
    using App.Db;
    using App.Ui;
    using App.Vis.Cs;
    using App.Vis.Library;
    using Lib.Act;
    using Lib.Vis;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class BattleEnv : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by Init from the passed Params, so an inspector value only lasts until then.
        /// </summary>
        public BattleEnv.CameraStartPosition CamStartPosition;
        public MissionEnvParam MissionUnityParams;

        public Transform LeftObj;
        public Transform RightObj;

        /// <summary>
        /// Edge spaces are copied into the camera limits on every Update, so changing them at
        /// runtime takes effect on the next frame.
        /// </summary>
        public float LeftSummonerSpace;
        public float RightSummonerSpace;
        /// <summary>
        /// Height of the band around PathY in which units stand; PathY is its middle, so the band
        /// spans PathY ± YRandomShift/2.
        /// </summary>
        public float YRandomShift;
        /// <summary>
        /// Overwritten by Init; the left and right edges are placed at minus and plus half of it.
        /// </summary>
        public float LevelLength;

        public GameObject GroundTouchPrefab;
        public Color GroundTouchColor;

        public Transform PathYTransform;
        public Transform PathYTopTransform;
        public Transform CharYTopTransform;

        public Transform ZoomLineTransform;

        public float PathY
        {
            get { return this.PathYTransform.position.y; }
        }

        public float CharacterY
        {
            get { return this.CharYTopTransform.position.y; }
        }
       

        public BattleCam BattleCamera;

        /// <summary>
        /// These flags are handed to the handler when Init creates it; after that, change them
        /// through SetCanSwipe and SetCanZoom so the handler's copy follows.
        /// </summary>
        public bool CanSwipe = true;
        public bool CanZoom = true;

        /// <summary>
        /// Copied into the camera limits every frame by Update.
        /// </summary>
        public float MaxZoom = 4.46f;


        /// <summary>
        /// Set by Init; Update skips all work until then because the camera, handler and activity
        /// manager only exist after Init.
        /// </summary>
        private bool isInitialized;

        private BattleEnvHandler handler;

        private CameraController cameraController;

        public string Name { get; set; }

        public ActivityManager CutSceneActivityManager;

        /// <summary>
        /// Before Init the handler is still null, so only the field is stored; the handler's
        /// constructor later reads it.
        /// </summary>
        public void SetCanZoom(bool state)
        {
            CanZoom = state;

            if (handler != null)
            {
                handler.CanZoom = state;
            }
        }

        public void SetCanSwipe(bool state)
        {
            CanSwipe = state;

            if (handler != null)
            {
                handler.CanSwipe = state;
            }
        }
        public TouchManager TouchManager { get; private set; }

        private BattleEnv.Params parameters;

        public Spline SplinePath;

        public class Params
        {
            public string EnvToLoad;
            public float LevelLength;
            public float CameraX;
            public bool UseCustomCameraRange;
            public float CameraRange;
            public bool OverrideCameraX;
            public bool RunBossCutScene;
            public CameraStartPosition CameraStartPosition;

            /// <summary>
            /// Setting OverrideCameraX makes Init shift the layers by this CameraX instead of by
            /// the camera's initial X; EnvToLoad and LevelLength are left unchanged.
            /// </summary>
            public void ApplyMissionParam(MissionEnvParam.Param param)
            {
                this.CameraX = param.CameraX;
                this.OverrideCameraX = true;
                CameraStartPosition = param.CameraStartPosition;
                RunBossCutScene = param.BossCutScene;
                UseCustomCameraRange = param.UseCustomCameraRange;
                CameraRange = param.CameraRange;
            }
        }

        public Context context;

        private List<EnvEffect> envEffects;

        // Environment has to reference the place where the cut scene is played
        // Cs.CutSceneContext is Env agnostic and can be accessed by everyone
        public Cs.CutSceneContext cutSceneContext;


        public enum CameraStartPosition { Center, Left }
        /// <summary>
        /// On first init (reinit false) everything is built; on reinit only the params, edge
        /// positions, context and cut scene context are refreshed, and the camera, handler, layers
        /// and culling are kept.
        /// </summary>
        public IEnumerator Init(BattleEnv.Params param, Context context, bool reinit)
        {
            // A reinit keeps the existing manager, so cut scenes that are already running survive;
            // a new one is made only on first init or when none exists.
            if (reinit == false || CutSceneActivityManager == null)
            {
                CutSceneActivityManager = new ActivityManager();
            }
            if (reinit == false)
            {
                // Every camera except the main, UI and background activity ones is passed to
                // BattleCam as an extra camera.
                List<Camera> allCameras = FindObjectsOfType<Camera>().ToList();
                allCameras.RemoveAll(x => x.tag == "MainCamera" || x.tag == "UiCamera" || x.tag == "BgActivityCamera");

                BattleCamera = new BattleCam(Camera.main, allCameras);
                BattleCamera.Limits = new CameraLimits(BattleCamera, LeftObj, LeftSummonerSpace, RightObj, RightSummonerSpace, MaxZoom);
                BattleCamera.Limits.UseCustomMinZoom = param.UseCustomCameraRange;
                BattleCamera.Limits.CustomMinZoomValue = param.CameraRange;
                BattleCamera.CameraZoomLineInWorldTransform = ZoomLineTransform;
                // we can do this because these cameras will always be attached to the end of the list
                BattleCamera.cameras[BattleCamera.cameras.Count - 1].clearFlags = CameraClearFlags.Depth;
                Camera.main.clearFlags = (allCameras.Count > 0) ? CameraClearFlags.SolidColor : CameraClearFlags.Depth;
                // Each line clears one named layer's bit in the main camera's culling mask, so
                // objects on that layer are not drawn by it.
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Activity"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI2"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI_Top"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Disclaimer"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Restart"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Video"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Loading"));
            }
            this.context = context;

            this.parameters = param;
            // These values apply on every call, including a reinit.
            this.LevelLength = param.LevelLength;
            this.CamStartPosition = param.CameraStartPosition;

            if(reinit == false)
            {
                this.handler = new BattleEnvHandler(BattleCamera, this.CanSwipe, this.CanZoom, CutSceneActivityManager);
                this.TouchManager = new TouchManager();
                this.TouchManager.TouchDownAction = handler.OnTouchDown;
                this.TouchManager.TouchUpAction = handler.OnTouchUp;
                this.TouchManager.TouchMoveAction = handler.OnTouchMove;
                this.TouchManager.ZoomGestureAction = handler.OnZoom;
            }

            // The edges sit symmetrically about x=0 on the path line; for example, LevelLength 40
            // puts LeftObj at x=-20 and RightObj at x=20. They must be placed before the culling
            // below, which tests sprite bounds against these x values.
            LeftObj.transform.position = new Vector3(-param.LevelLength * 0.5f, PathY, 0.0f);
            RightObj.transform.position = new Vector3(param.LevelLength * 0.5f, PathY, 0.0f);

            if (reinit == false)
            {
                cameraController = new CameraController(BattleCamera);
               
            }

            // shift the Layers container
            var layerTr = gameObject.FindDeep("Layers").transform;
            if(reinit == false)
            {
                // The Layers container moves left by the camera's start X, either the mission
                // CameraX or BattleCam.InitialPos.x. For example, CameraX 5 moves layers at x=0 to
                // x=-5. Doing this only on first init keeps a reinit from shifting them twice.
                var layerPos = layerTr.position;
                if (param.OverrideCameraX)
                {
                    layerPos.x -= param.CameraX;
                }
                else
                {
                    layerPos.x -= BattleCamera.InitialPos.x;
                }

                layerTr.position = layerPos;
            }
            if (reinit == false)
            {
                // instantiate lists
                gameObject.GetComponentsInChildren<ObjectList>().ToList().ForEach(x => x.InstantiateRandom());


                // get the spline
                SplinePath = gameObject.GetComponentInChildren<Spline>();
                if (SplinePath != null)
                {
                    // The spline is sampled at 0.075 steps; SplinePath stays null when the
                    // environment has none.
                    SplinePath.MakeSamples(0.075f);
                }

                // start env effects
                envEffects = gameObject.GetComponentsInChildren<EnvEffect>().ToList();
                envEffects.ForEach(x => x.Run());
            }
            // create cutscene contexts
            this.cutSceneContext = new CutSceneContext()
            {
                CameraController = this.cameraController,
                BattleCamera = this.BattleCamera,
                BattleSession = context.BattleSession,
                BattleVisual = context.BattleVis,
                TouchManager = TouchManager
            };
            isInitialized = true;

            // culling
            int spritesTotal = 0;
            int spritesCulled = 0;
            int animatorsCulled = 0;
            if (reinit == false)
            {
                // Renderers without a sprite are disabled and not counted. Those whose bounds fall
                // outside the left/right edge range get their parent animator disabled and their
                // GameObject destroyed, so they cost nothing afterwards.
                foreach (var sprR in layerTr.GetComponentsInChildren<SpriteRenderer>())
                {
                    sprR.enabled = (sprR.sprite != null);
                    if (sprR.enabled)
                    {
                        ++spritesTotal;

                        sprR.enabled = SpriteRendererCuller.IsVisible(sprR.bounds, LeftObj.transform.position.x, RightObj.transform.position.x);

                        if (!sprR.enabled)
                        {
                            ++spritesCulled;
                            //disable the parent's animator to make it transform static
                            var animator = sprR.gameObject.GetComponentInParent<Animator>();
                            if (animator != null && animator.enabled)
                            {
                                animator.enabled = false;
                                ++animatorsCulled;
                            }

                            Destroy(sprR.gameObject);
                        }
                    }
                }
            }
            // The dust prefab loads only when none is assigned; the coroutine does not finish
            // until the load callback has stored it.
            if (this.GroundTouchPrefab == null)
            {
                yield return StartCoroutine(context.ResourceManager.LoadPrefab("Prefabs/Battle/Effects/Dust2Slow", prefab => this.GroundTouchPrefab = prefab));
            }
        }

        /// <summary>
        /// Maps the top of the path band to 0 and the bottom to 1. For example, with PathY 0 and
        /// YRandomShift 2, posY 1 gives 0, posY 0 gives 0.5 and posY -1 gives 1.
        /// </summary>
        public float PosYToOffset01(float posY)
        {
            return (PathY + YRandomShift * 0.5f - posY)/YRandomShift;
        }

        /// <summary>
        /// Inverse of PosYToOffset01: with PathY 0 and YRandomShift 2, offset 0.5 gives 0 and
        /// offset 1 gives -1.
        /// </summary>
        public float Offset01ToPosY(float offset01)
        {
            return PathY + YRandomShift * 0.5f - offset01 * YRandomShift;
        }

        /// <summary>
        /// Needs Init first, since it reads parameters and cutSceneContext. The boss intro plays
        /// only when a selected mission exists, RunBossCutScene is set and the mode is PvE;
        /// otherwise a one-second camera move to the center or the player side runs.
        /// </summary>
        public void SetInitialView()
        {

            Mission data = Root.instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedMission) as Mission;
            // run boss cutscene
            if (data != null && parameters.RunBossCutScene &&
               context.BattleSession.BattleMode == App.Battle.BattleModes.Pve)
            {
                BossLevelIntroCutScene.Create(cutSceneContext, CutSceneActivityManager).Run(CutSceneActivityManager);
            }
            // normal view
            else
            {
                Lib.Act.Activity start = null;
                float dur = 1.0f;
                switch (CamStartPosition)
                {
                    case CameraStartPosition.Center:

                        start = InitialCameraToCenterCS.Create(cutSceneContext, dur);
                        break;
                    case CameraStartPosition.Left:
                        start = InitialCameraToPlayerCS.Create(cutSceneContext, dur);
                        break;
                }

                start.Run(CutSceneActivityManager);
            }
        }

        public void RunBenchmark(EnvFlyThrough flyThrough, float time, Action onFinished)
        {
            // Runs as a cut scene activity, so the zoom and move gestures that check for running
            // activities are ignored while it plays.
            BenchmarkFly.Create(cameraController, flyThrough, time, onFinished).Run(CutSceneActivityManager);
        }

        /// <summary>
        /// Input is polled first, then the camera, cut scenes and the handler's fling inertia are
        /// stepped, and finally the inspector limits are pushed into the camera.
        /// </summary>
        private void Update()
        {
            if (isInitialized == false)
            {
                return;
            }
            if (TouchManager != null)
            {
                TouchManager.Update();
            }
            BattleCamera.Update();

            // running cutscenes
            CutSceneActivityManager.Update();

            // battle window camera
            handler.Update();
           
            // handle left and right edges for movement
            BattleCamera.Limits.LeftSpace = LeftSummonerSpace;
            BattleCamera.Limits.RightSpace = RightSummonerSpace;
            BattleCamera.Limits.ZoomMax = MaxZoom;
        }

        private Vector3 ScreenToWorldVec(Vector2 screenVec)
        {

            // Converts a pixel delta to world units by the ratio of camera size to screen size;
            // for example, camera width 20 on a 1000-pixel screen turns a 50-pixel move into 1
            // unit.
            var width = BattleCamera.Size.x * screenVec.x/Screen.width;
            var height = BattleCamera.Size.y * screenVec.y/Screen.height;

            return new Vector3(width, height, 0.0f);

        }

        private void OnTouchUp(Vector2 pos, int id)
        {




        }

        private void OnTouchDown(Vector2 pos, int id)
        {

        }

        private void OnTouchMove(Vector2 pos, Vector2 dir, int id)
        {

        }

        /// <summary>
        /// Ignored when swiping is disabled or any cut scene is running; otherwise the camera moves
        /// horizontally opposite to the drag, at 2.5 times the world distance.
        /// </summary>
        private void OnMoveGesture(Vector2 pos_, Vector2 dir, int id)
        {
            if (CanSwipe == false)
            {
                return;
            }
            if(this.CutSceneActivityManager.Activities.Count > 0)
            {
                return;
            }
            var d = this.ScreenToWorldVec(dir);

            var position = this.BattleCamera.Position;
            position.x -= d.x * 2.5f;

            this.BattleCamera.SetPosition(position, true);

        }

        /// <summary>
        /// Ignored when zoom is disabled or a cut scene runs; a gesture delta of 50 becomes a zoom
        /// step of 0.5.
        /// </summary>
        public void OnZoomGesture(float delta, Vector2 center)
        {
            if (CanZoom == false)
            {
                return;
            }
            if (this.CutSceneActivityManager.Activities.Count > 0)
            {
                return;
            }
            delta *= 0.01f;

            BattleCamera.ZoomBy(delta, true);
        }

        /// <summary>
        /// BattleFactory.CreateCharacter subscribes this to each character's OnVisualDamaged; only
        /// visuals of type Character start the summoner cut scene.
        /// </summary>
        public void OnSummonerDestroyed(IVisualUnit unit)
        {
            Visual visual = unit as Visual;
            if (visual.Type == Visual.VisType.Character)
            {
                SummonerDestroyCutScene.Create(cutSceneContext, visual).Run(CutSceneActivityManager);
            }
        }
    }

}
