/*
 * Runs one tutorial highlight step. With highlight true it finds a UI or scene object by name, can
 * dim the screen with a fading background, lifts the object above other UI with its own high-order
 * canvas, points at it with an animated hand, and disables all buttons except those under the
 * enabled component. An instance with highlight false undoes this, taking the pointer, background,
 * buttons state, sibling index and fade coroutine from its ConnectedAction through GetSharedData.
 * So the highlighting instance must perform first and be linked as that connected action.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Vis;

namespace App.Tut
{
    public class HighlightAction: TAction
    {
        /// <summary>
        /// Resource paths instantiated through context.ResourceManager; the scene pointer prefab is
        /// used when isUI is false.
        /// </summary>
        private const string PointerPrefabPath = "Prefabs/Ui/Tut/Pointer";
        private const string ScenePointerPrefabPath = "Prefabs/Ui/Tut/ScenePointer";
        private const string TutBgPrefabPath = "Prefabs/Ui/Tut/TutorialBackground";

        /// <summary>
        /// Resolved anew on each Perform from the stored names.
        /// </summary>
        public GameObject componentToHighlight;
        private string highlightComponent;
        /// <summary>
        /// Child name whose buttons stay interactable; exactly string.Empty means the highlighted
        /// object itself.
        /// </summary>
        private string enabledComponentName;
        /// <summary>
        /// In UI mode it narrows FindDeep; in scene mode it names the root object found with
        /// GameObject.Find.
        /// </summary>
        private string componentParentName;
        /// <summary>
        /// Optional child of the highlighted object under which the pointer is placed.
        /// </summary>
        private string pointerTransformName;
        private UiContext context;
        /// <summary>
        /// True applies the highlight, false removes it.
        /// </summary>
        private bool highlight;
        private bool isUI;
        private bool addBg;
        private bool toFrontLayer;
        private bool lastSibling;
        private bool addPointerArrow;
        private GameObject pointer;
        private GameObject background;
        private GameObject enabledComponent;
        /// <summary>
        /// When set, the enabled component is switched off and on again in a scheduled frame update
        /// after both highlighting and removal.
        /// </summary>
        public bool brokenButtonHack;
        /// <summary>
        /// Index the object had before being moved to last sibling, restored on removal.
        /// </summary>
        private int siblingIndex;
        /// <summary>
        /// The EnableAllButtons instance that disabled buttons, reused later to enable them again.
        /// </summary>
        private EnableAllButtons buttonsState;

        /// <summary>
        /// Kept so removal can stop the fade before destroying the background.
        /// </summary>
        private Coroutine bgFadeInCoroutine;
        /// <summary>
        /// Each flag adds a 180-degree pointer rotation around its axis.
        /// </summary>
        public bool pointerMirroredY;
        public bool pointerMirroredZ;

        /// <summary>
        /// Defaults: UI object, no background, lifted to the front layer, sibling order untouched,
        /// pointer shown.
        /// </summary>
        public HighlightAction(string componentName, string enabledComponentName, UiContext context, bool highlight, string componentParentName = null, string pointerTransformName = null, bool isUI = true, bool addBg = false, bool toFrontLayer = true, bool lastSibling = false, bool addPointer = true)
        {
            highlightComponent = componentName;
            this.componentParentName = componentParentName;
            this.pointerTransformName = pointerTransformName;
            this.enabledComponentName = enabledComponentName;
            this.context = context;
            this.highlight = highlight;
            this.isUI = isUI;
            this.addBg = addBg;
            this.toFrontLayer = toFrontLayer;
            this.lastSibling = lastSibling;
            addPointerArrow = addPointer;
        }

        public override void Perform()
        {
            base.Perform();
            if (isUI)
            {
                // UI search looks under the scene canvas first, then falls back to the object
                // named "TopCanvas".
                componentToHighlight = Root.Instance.UiManager.Env.SceneCanvas.gameObject.FindDeep(highlightComponent, componentParentName);
                if (componentToHighlight == null)
                {

                    GameObject TopCanvas = GameObject.Find("TopCanvas");
                    componentToHighlight = TopCanvas.FindDeep(highlightComponent, componentParentName);
                }
            }
            else
            {
                // Scene mode searches only under the root named by componentParentName.
                GameObject parentObject = GameObject.Find(componentParentName);
                componentToHighlight = parentObject.FindDeep(highlightComponent);
            }
            // Exact comparison with string.Empty, so a null name goes to the FindDeep branch.
            if (enabledComponentName == string.Empty)
            {
                enabledComponent = componentToHighlight;
            }
            else
            {
                enabledComponent = componentToHighlight.FindDeep(enabledComponentName);
            }

            if (highlight)
            {
                // Add bg
                if (addBg)
                {
                    CreateBg();
                }
                // An override-sorting Canvas at order 31000 draws the object above canvases with
                // lower order; the raycaster gets the same priority value.
                if (isUI && toFrontLayer)
                {
                    var canvas = componentToHighlight.GetComponent<Canvas>();
                    if (canvas == null)
                        canvas = componentToHighlight.gameObject.AddComponent<Canvas>();

                    var raycaster = componentToHighlight.GetComponent<CanvasGraphicRaycaster>();
                    if (raycaster == null)
                        raycaster = componentToHighlight.gameObject.AddComponent<CanvasGraphicRaycaster>();

                    canvas.overrideSorting = true;
                    canvas.sortingOrder = 31000;
                    raycaster.SetPriority(31000);
                }

                // Moving to last sibling draws it after its siblings; the old index is saved first
                // for restoration.
                if (lastSibling)
                {
                    siblingIndex = componentToHighlight.transform.GetSiblingIndex();
                    componentToHighlight.transform.SetAsLastSibling();
                }
                // Create the pointer
                if (addPointerArrow)
                {
                    CreateHandPointer(componentToHighlight);
                }

                // disable all buttons
                buttonsState = new EnableAllButtons(false);
                buttonsState.Perform();
                // After the global disable, every CButton under the enabled component is made
                // interactable again, leaving only that part usable.
                System.Array.ForEach(enabledComponent.GetComponentsInChildren<CButton>(),x => x.Interactable = true);

                // The scheduled toggle skips the component if it was destroyed before the frame
                // update runs.
                if (brokenButtonHack)
                {
                    Root.instance.FrameUpdater.Schedule(() =>
                    {
                        if (enabledComponent != null)
                        {
                            enabledComponent.SetActive(false);
                            enabledComponent.SetActive(true);
                        }
                    });
                }
            }
            else
            {
                // DestroyImmediate removes the raycaster and canvas within this call rather than
                // at frame end.
                if (isUI && toFrontLayer)
                {
                    var raycaster = componentToHighlight.GetComponent<CanvasGraphicRaycaster>();
                    var canvas = componentToHighlight.GetComponent<Canvas>();

                    GameObject.DestroyImmediate(raycaster);
                    GameObject.DestroyImmediate(canvas);
                }

                // State comes from the connected highlighting instance; without one, this
                // instance's own fields are used, which are filled only if it highlighted itself.
                HighlightAction action = ConnectedAction as HighlightAction;
                if (action != null)
                {
                    SharedData data = action.GetSharedData() as SharedData;
                    pointer = data.Pointer;
                    background = data.Background;
                    enabledComponent = data.EnabledComponent;
                    siblingIndex = data.SiblingIndex;
                    buttonsState = data.ButtonsState;
                    bgFadeInCoroutine = data.BgFadeInCoroutine;
                }

                // The fade coroutine is stopped before the background is destroyed, since FadeIn
                // keeps setting its alpha each frame.
                if (background != null)
                {
                    Root.Instance.StopCoroutine(bgFadeInCoroutine);
                    GameObject.Destroy(background);
                }

                // lastSibling has to be set here as on the highlighting step for the saved index
                // to be restored.
                if (lastSibling)
                {
                    componentToHighlight.transform.SetSiblingIndex(siblingIndex);
                }
                // The same EnableAllButtons object is switched to enabled and run again to restore
                // the buttons.
                if (buttonsState != null)
                {
                    buttonsState.SetEnabled(true);
                    buttonsState.Perform();
                }
                // The pointer is hidden rather than destroyed; CreateHandPointer reactivates an
                // existing one.
                if (pointer != null)
                    pointer.gameObject.SetActive(false);
                
                if (brokenButtonHack)
                {
                    Root.instance.FrameUpdater.Schedule(() =>
                    {
                        if (enabledComponent != null)
                        {
                            enabledComponent.SetActive(false);
                            enabledComponent.SetActive(true);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Snapshot of the highlight state for the removing instance; values are read at call time,
        /// so it is only meaningful after this instance performed a highlight.
        /// </summary>
        public override object GetSharedData()
        {
            return new SharedData() { Pointer = pointer, EnabledComponent = enabledComponent, Background = background, SiblingIndex = siblingIndex, ButtonsState = buttonsState, BgFadeInCoroutine = bgFadeInCoroutine };
        }

        /// <summary>
        /// Reuses an existing pointer, otherwise instantiates the UI or scene pointer prefab.
        /// </summary>
        private void CreateHandPointer(GameObject componentToHighlight)
        {
            if (pointer != null)
            {
                pointer.gameObject.SetActive(true);
            }
            else
            {
                // Create pointer

                pointer = context.ResourceManager.Instantiate(isUI ? PointerPrefabPath : ScenePointerPrefabPath );
                pointer.name = "TutorialPointer";
                
            }

            // Without pointerTransformName the pointer sits at the highlighted object's origin;
            // with it, at that child's origin, or, if the child is missing, under the nearest
            // parent Canvas at the object's world position.
            if (string.IsNullOrEmpty(pointerTransformName))
            {
                pointer.transform.SetParent(componentToHighlight.transform);
                pointer.transform.localPosition = Vector3.zero;
            }
            else
            {
                GameObject parentObject = componentToHighlight.FindDeep(pointerTransformName);
                if (parentObject != null)
                {
                    pointer.transform.SetParent(parentObject.transform);
                    pointer.transform.localPosition = Vector3.zero;
                }
                else
                {
                    pointer.transform.SetParent(componentToHighlight.transform.GetComponentInParent<Canvas>().gameObject.transform);
                    pointer.transform.position = componentToHighlight.transform.position;
                }
            }

            // Drawn after its new siblings; mirroring gives e.g. Euler(0, 180, 0) when only
            // pointerMirroredY is set.
            pointer.transform.SetAsLastSibling();
            pointer.transform.localScale = Vector3.one;
            pointer.transform.localRotation = Quaternion.Euler(0f , pointerMirroredY ? 180 : 0,pointerMirroredZ ? 180 : 0 );
            Layers.SetLayer(pointer, componentToHighlight.layer);

            // If the object does not reside on the TOP layer, we have to explicitly add our own canvas covering the pointer otherwise it would be clipped by eventual masks
            if (!toFrontLayer)
            {
                var canvas = pointer.gameObject.AddComponent<Canvas>();
                if (canvas != null)
                {
                    canvas.overrideSorting = true;
                    canvas.sortingLayerName = "UI";
                    canvas.sortingOrder = short.MaxValue;
                }
            }
            // UI pointers fire the "TapUI" trigger, scene pointers "Tap"; the prefab needs an
            // Animator.
            var anim = pointer.GetComponent<Animator>();
            if (isUI)
            {
                anim.SetTrigger("TapUI");
            }
            else
                anim.SetTrigger("Tap");
        }

        /// <summary>
        /// The background is stretched over SceneCanvas.TopPanel by zero offsets, then fades in
        /// over 0.3 seconds.
        /// </summary>
        private void CreateBg()
        {
            background = context.ResourceManager.Instantiate(TutBgPrefabPath);
            var rect = background.GetComponent<RectTransform>();
            rect.SetParent(Root.Instance.UiManager.Env.SceneCanvas.TopPanel);
            rect.localPosition = Vector3.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;

            bgFadeInCoroutine = Root.Instance.StartCoroutine(FadeIn(0.3f));
        }

        /// <summary>
        /// Alpha rises with t = elapsed / duration, capped at 150/255 (about 0.588); with 0.3 s,
        /// 0.15 s gives 0.5 and the cap is reached after about 0.176 s. The loop yields once per
        /// frame until duration has passed.
        /// </summary>
        private IEnumerator FadeIn(float duration)
        {
            float finalAlpha = 150.0f / 255.0f; // alpha value
            background.SetAlpha(0);
            float startTime = Time.time;

            while (Time.time < startTime + duration)
            {
                float t = (Time.time - startTime) / duration;
                if (t > finalAlpha)
                    t = finalAlpha;
                background.SetAlpha(t);

                yield return 0;
            }
        }

        /// <summary>
        /// Carrier from the highlighting instance to the removing instance.
        /// </summary>
        public class SharedData
        {
            public GameObject Background;
            public GameObject Pointer;
            public GameObject EnabledComponent;
            public int SiblingIndex;
            public EnableAllButtons ButtonsState;
            public Coroutine BgFadeInCoroutine;
        }
    }
}
