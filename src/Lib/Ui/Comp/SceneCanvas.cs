/*
 * Holds the scene's UI cameras, root canvas and its three layered panels. The first read of
 * TopCanvas or TopCanvasHudPanel builds a second, persistent top canvas. That build detaches the
 * child named TopCanvas and keeps it across level loads. It renders it with its own camera on the
 * UI2 layer and gives it a copy of the middle panel as a HUD panel. When window blurring is on,
 * the net-action loading overlay moves onto it as well. Awake must run before that build, because
 * the copy needs the Canvas that Awake adds to the middle panel.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Evt;
using Lib.Vis;

namespace Lib.Ui.Comp
{
    public class SceneCanvas : MonoBehaviourGod
    {
        public const int TOP_ORDER = 2000;
        public const int MIDDLE_ORDER = 1000;
        public const int BOTTOM_ORDER = 0;

        public Camera Camera;
        public Camera BlurredCamera;
        public Canvas Canvas;
        public CanvasScaler Scaler;
        public RectTransform TopPanel;
        public RectTransform MiddlePanel;
        public RectTransform BottomPanel;

        public NetActionLoading NetActionLoading;
        public WindowBackground WindowBackground;

        /// <summary>
        /// Set only at the end of InitTopCanvasStructure, and checked by both property getters, so
        /// the detaching and cloning happen once.
        /// </summary>
        bool topCanvasInitialized = false;

        Canvas topCanvas;
        RectTransform topCanvasHudPanel;

        public Canvas TopCanvas
        {
            get
            {
                if (topCanvasInitialized == false) InitTopCanvasStructure();

                return topCanvas;
            }
        }

        public RectTransform TopCanvasHudPanel
        {
            get
            {
                if (topCanvasInitialized == false) InitTopCanvasStructure();

                return topCanvasHudPanel;
            }
        }

        protected override void Awake()
        {
            // Gives the middle panel its own canvas with overrideSorting, so it sorts on the UI
            // layer independently of the root canvas, plus a raycaster so its graphics still
            // receive input.
            Canvas panelCanvas = MiddlePanel.gameObject.AddComponent<Canvas>();
            panelCanvas.overrideSorting = true;
            panelCanvas.sortingLayerName = "UI";
            MiddlePanel.gameObject.AddComponent<CanvasGraphicRaycaster>();
            panelCanvas.overrideSorting = true;
        }


        void InitTopCanvasStructure()
        {
            // Get original Canvas object
            GameObject originalCanvasObject = gameObject.FindDeep("TopCanvas");
            // Unparenting first makes it a root object, because DontDestroyOnLoad below only
            // preserves root objects.
            originalCanvasObject.transform.SetParent(null);
            originalCanvasObject.transform.position = Vector3.zero;
            topCanvas = originalCanvasObject.GetComponent<Canvas>();
            topCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            topCanvas.worldCamera = topCanvas.gameObject.FindDeep("UiCamera2").GetComponent<Camera>();
            topCanvas.sortingLayerName = "UI2";
            // Copies the root canvas scale so both canvases lay out at the same size.
            topCanvas.scaleFactor = Canvas.scaleFactor;

            // Keep the canvas when loading new levels
            DontDestroyOnLoad(originalCanvasObject);

            // Crate another instance of Middle panel so it will be not disturbed by presently loaded level
            GameObject canvasMiddlePanel = Instantiate(MiddlePanel.gameObject);
            canvasMiddlePanel.name = "Middle";
            int uiLayer = LayerMask.NameToLayer("UI2");
            Layers.SetLayer(canvasMiddlePanel, uiLayer);
            topCanvasHudPanel = canvasMiddlePanel.transform as RectTransform;
            topCanvasHudPanel.SetParent(originalCanvasObject.transform);
            topCanvasHudPanel.localScale = Vector3.one;
            topCanvasHudPanel.offsetMin = Vector2.zero;
            topCanvasHudPanel.offsetMax = Vector2.zero;
            topCanvasHudPanel.GetComponent<Canvas>().sortingLayerName = "UI2";

            if (App.Root.Instance.UiManager.WindowManager.UseBlurring)
            {
                RectTransform loading = NetActionLoading.GetComponent<RectTransform>();
                loading.SetParent(originalCanvasObject.transform);
                loading.localScale = Vector3.one;

                Layers.SetLayer(NetActionLoading.gameObject, uiLayer);
            }

            // Mark data as already initalized
            topCanvasInitialized = true;
        }
    }
}
