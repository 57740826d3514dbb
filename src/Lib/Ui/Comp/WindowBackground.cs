/*
 * Dims the screen behind the current window, following its opening and closing progress. Init
 * attaches it to a window: it first drops the previous window's event handlers, then places the
 * background as the window's first child. Alpha then tracks ProgressChanged up to the image's
 * original alpha, which Awake captures. When blurring is on, LateUpdate clears the color every
 * frame, overriding any alpha set earlier in that frame.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Lib.Ui.Comp
{
    public class WindowBackground : Component
    {
        [SerializeField]
        Image image;
        float maxTransparency;
        WindowController window;
        bool animateOpening;
        bool animateClosing;

        protected override void Awake()
        {
            // The alpha authored on the image becomes the fully opened level; SetAlpha(0) then
            // also disables the image.
            maxTransparency = image.color.a;
            SetAlpha(0);
        }

        public void Init(WindowController window)
        {
            UnregisterAction();
            // If the image is still enabled from a previous window (alpha above zero), the new
            // window does not fade it in from zero again.
            animateOpening = !image.enabled;
            animateClosing = true;
            this.window = window;
            window.View.ProgressChanged += OnWindowProgress;
            window.View.CloseFinished += OnWindowCloseFinished;
            window.View.OpenFinished += OnWindowOpenFinished;
            SetParent(window.transform as RectTransform);
        }

        public void SetAlpha(float alpha)
        {
            if (image != null)
            {
                Color c = image.color;
                c.a = alpha;
                image.color = c;
                image.enabled = alpha > 0;
            }
        }

        public float CurrentAlpha()
        {
            return image.color.a;
        }

        public void Enable()
        {
            image.enabled = true;
        }

        public override void SetParent(RectTransform parent)
        {
            transform.SetParent(parent);
            // As first sibling it renders behind the window's own content, and the 3000 by 3000
            // size makes it extend well beyond the window's rect.
            transform.SetAsFirstSibling();
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            (transform as RectTransform).offsetMin = new Vector2(0, 0);
            (transform as RectTransform).offsetMax = new Vector2(0, 0);
            (transform as RectTransform).sizeDelta = new Vector2(3000, 3000);
        }

        public void OnWindowProgress(Window window, Window.State state, float progress)
        {
            progress = Mathf.Max(0, Mathf.Min(1, progress));
            if (animateOpening && state == Window.State.Opening)
            {
                SetAlpha(progress * maxTransparency);
            }
            else if (animateClosing && state == Window.State.Closing)
            {
                // Fades out in step with closing; with maxTransparency 0.6 and progress 0.25,
                // alpha is 0.45.
                SetAlpha(maxTransparency - (progress * maxTransparency));
            }
        }

        void OnWindowCloseFinished(Window window)
        {
            var actualWindow = App.Root.Instance.UiManager.WindowManager.GetActualWindow();
            // The alpha is left as is when the window now on top also has a background.
            if (actualWindow == null || !actualWindow.HasBackground) 
            {
                SetAlpha(0);
            }
        }

        void OnWindowOpenFinished(Window window)
        {
            SetAlpha(maxTransparency);
        }

        void UnregisterAction()
        {
            if (window != null)
            {
                window.View.ProgressChanged -= OnWindowProgress;
                window.View.CloseFinished -= OnWindowCloseFinished;
                window.View.OpenFinished -= OnWindowOpenFinished;
            }
        }

        void Destroy()
        {
            UnregisterAction();
        }

        void LateUpdate()
        {
            if (App.Root.Instance.UiManager.WindowManager.UseBlurring)
            {
                image.color = new Color(0, 0, 0, 0);
            }
        }
    }
}
