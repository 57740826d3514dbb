using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;

namespace Lib.Ui.Comp
{
    /// <summary>
    /// Full-screen overlay shown during network actions. In invisible mode both images are
    /// transparent but the overlay object stays active.
    /// </summary>
    public class NetActionLoading : MonoBehaviour
    {
        [SerializeField]
        Image bgImage;
        [SerializeField]
        Image loadingWheelImg;

        Canvas canvas;
        bool invisibleMode;

        void Awake()
        {
            GetComponent<CanvasGraphicRaycaster>().SetPriority(32000);
            canvas = GetComponent<Canvas>();
            // The canvas stays off until Show has reparented the overlay and one frame has passed.
            canvas.enabled = false;
        }

        public void Show(bool invisible)
        {
            invisibleMode = invisible;
            SetVisibility();
            gameObject.SetActive(true);

            // in case of blur we have to clan new parent, because all other canvases are disabled AND blurred
            if (App.Root.Instance.UiManager.WindowManager.UseBlurring)
            {
                // With blurring, the overlay is moved under the persistent top canvas. Hide moves
                // it back.
                var topCanvas = App.Root.Instance.UiManager.Env.SceneCanvas.TopCanvas;
                transform.SetParent(topCanvas.transform);
                (transform as RectTransform).anchoredPosition = Vector3.zero;
                (transform as RectTransform).localScale = Vector3.one;
            }
            StartCoroutine(TurnCanvasOn());
        }

        public void Hide()
        {
            // in case of blur we have to return our parent
            if (App.Root.Instance.UiManager.WindowManager.UseBlurring &&
                App.Root.Instance.UiManager.Env.SceneCanvas.TopCanvas != null &&
                transform.parent == App.Root.Instance.UiManager.Env.SceneCanvas.TopCanvas.transform)
            {
                // The overlay returns to the scene canvas only if it is currently under the top
                // canvas.
                transform.SetParent(App.Root.Instance.UiManager.Env.SceneCanvas.Canvas.transform);
                (transform as RectTransform).anchoredPosition = Vector3.zero;
                (transform as RectTransform).localScale = Vector3.one;
            }

            if (canvas != null)
                canvas.enabled = false;
            gameObject.SetActive(false);

            // ActionFinished is sent on every Hide call, whether or not Show ran first.
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.ActionFinished, "NetAction", null).Send();
        }

        IEnumerator TurnCanvasOn()
        {
            // wait a frame to give Unity a chance to set the canvas position (we set this NetAct loading to a new parent just now)
            yield return 0;
            canvas.enabled = true;
        }

        void SetVisibility()
        {
            var color = bgImage.color;
            // 150/255 is about 0.59 alpha for the dimmed background.
            color.a = invisibleMode ? 0 : 150f / 255f;
            bgImage.color = color;
            color = loadingWheelImg.color;
            color.a = invisibleMode ? 0 : 1;
            loadingWheelImg.color = color;
        }
    }

}
