/*
 * Makes a world-space sprite with a BoxCollider2D act as a button through Unity's OnMouseDown and
 * OnMouseUp callbacks. Pressing plays a scale bump and raises the alpha of an outline sprite taken
 * from the first child. Releasing plays the reverse animation and then, unless the pointer moved
 * farther than a DPI-scaled threshold, invokes ClickAction and sends a Click UI event named after
 * the object. Presses are ignored while the pointer is over a UI element or while a click
 * animation is still running.
 */
using System.Collections;
using Lib;
using Lib.Ui;
using UnityEngine;
using UnityEngine.Events;

namespace App.Vis
{
    public class SpriteButton : MonoBehaviour
    {
        [SerializeField]
        private float bumpScale;

        [SerializeField]
        private float bumpDuration;

        [SerializeField]
        private float bumpIdleDuration;

        [SerializeField]
        private bool alwaysShine;

        /// <summary>
        /// When true, a release far from the press position counts as a scroll and does not click.
        /// </summary>
        [SerializeField]
        private bool IgnoreClickIfScrolling = true;

        /// <summary>
        /// Threshold in pixels at the 326 DPI reference; GetScrollTresholdSqr scales it to the
        /// device.
        /// </summary>
        [SerializeField]
        private int ScrollPixelTreshold = 15;

        public UnityEvent ClickAction;

        private SpriteRenderer outline;
        private bool effectRunning;
        private bool touchDownTriggered;
        private BoxCollider2D boxCollider;
        private Vector3 originalScale;
        private Vector3 touchDownPos;
        private Vector3 touchUpPos;

        private SimpleFloatAnimation mouseDownBumpAnim;
        private SimpleFloatAnimation mouseUpBumpAnim;

        private SimpleFloatAnimation mouseDownGlowAnim;
        private SimpleFloatAnimation mouseUpGlowAnim;

        private SimpleFloatAnimation idleUpGlowAnim;
        private SimpleFloatAnimation idleDownGlowAnim;

        private Coroutine mouseUpCoroutine;

        /// <summary>
        /// Enabling or disabling the collider is what starts or stops mouse events on this button.
        /// </summary>
        public bool Enabled
        {
            get { return boxCollider.enabled; }
            set { boxCollider.enabled = value; }
        }

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider2D>();
            originalScale = transform.localScale;
            // Only a SpriteRenderer on the first child serves as the outline; without one the glow
            // steps are skipped. Its alpha starts at 0, or at 0.6 when alwaysShine is set.
            if (transform.childCount > 0)
            {
                outline = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
                if (outline != null)
                {
                    Color c = outline.color;
                    c.a = 0;
                    outline.color = c;

                    if (alwaysShine)
                    {
                        Color c2 = outline.color;
                        c2.a = 0.6f;
                        outline.color = c2;
                    }
                }
            }

            // The click animations are built once from bumpDuration and bumpScale. In
            // StartClickAnimCoroutine the bump values multiply originalScale and the glow values
            // become the outline alpha.
            mouseDownBumpAnim = SimpleFloatAnimation.Create(new float[] { 0, 1, bumpDuration, bumpScale }, false, null);
            mouseUpBumpAnim = SimpleFloatAnimation.Create(new float[] { 0, bumpScale, bumpDuration, 1 }, false, null);

            mouseDownGlowAnim = SimpleFloatAnimation.Create(new float[] { 0, 0.6f, bumpDuration, 1 }, false, null);
            mouseUpGlowAnim = SimpleFloatAnimation.Create(new float[] { 0, 1, bumpDuration, 0.6f }, false, null);
        }

        void OnMouseDown()
        {
            if (Lib.Vis.Utils.IsPointerOverUIObject()) return;

            // effectRunning stays true until the release animation finishes, so a new press is
            // ignored until the previous click has fully played.
            if (!effectRunning)
            {
                touchDownPos = Input.mousePosition;

                touchDownTriggered = true;

                mouseUpCoroutine = StartCoroutine(StartClickAnimCoroutine(true));
            }
        }

        void OnMouseUp()
        {
            // Only a release that follows a press accepted by OnMouseDown is handled, so a press
            // that started over UI or during an animation produces no click.
            if (!touchDownTriggered) return;

            touchUpPos = Input.mousePosition;

            // Example: a press at (100,100) and a release at (110,108) give a squared distance of
            // 164. That is below the squared threshold of 225 at 326 DPI, so the click fires.
            if (ClickAction != null && (!IgnoreClickIfScrolling || (touchDownPos - touchUpPos).sqrMagnitude < GetScrollTresholdSqr()))
            {
                ClickAction.Invoke();
                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, this.gameObject.name).Send();
            }

            // The press animation is stopped first so that the two coroutines do not write scale
            // and alpha in the same frames.
            if (mouseUpCoroutine != null) StopCoroutine(mouseUpCoroutine);
            StartCoroutine(StartClickAnimCoroutine(false));

            touchDownTriggered = false;
        }

        private float GetScrollTresholdSqr()
        {
            var dpi = Root.Instance.Device.DPI();
            var res = 326f;
            // At 489 DPI the threshold becomes 489/326 × 15 = 22.5 pixels, returned squared as
            // 506.25 to compare with the squared movement.
            var tresholdPix = (dpi/res) *ScrollPixelTreshold;
            return tresholdPix*tresholdPix;
        }

        private IEnumerator StartIdleAnimCoroutine()
        {
            bool finished = false;

            idleUpGlowAnim.FinishAction = () => finished = true;
            idleDownGlowAnim.FinishAction = () => finished = true;

            idleUpGlowAnim.Start();
            while (!finished)
            {
                idleUpGlowAnim.Update();

                if (outline != null)
                {
                    Color c = outline.color;
                    c.a = idleUpGlowAnim.Value;
                    outline.color = c;
                }

                yield return 0;
            }

            finished = false;
            idleDownGlowAnim.Start();
            while (!finished)
            {
                idleDownGlowAnim.Update();

                if (outline != null)
                {
                    Color c = outline.color;
                    c.a = idleDownGlowAnim.Value;
                    outline.color = c;
                }

                yield return 0;
            }

            StartCoroutine(StartIdleAnimCoroutine());
        }

        private IEnumerator StartClickAnimCoroutine(bool down)
        {
            bool finished = false;
            effectRunning = true;

            SimpleFloatAnimation bumpAnim = down ? mouseDownBumpAnim : mouseUpBumpAnim;
            SimpleFloatAnimation glowAnim = down ? mouseDownGlowAnim : mouseUpGlowAnim;

            bumpAnim.Start();
            glowAnim.Start();

            // Only the bump animation ends the loop; the glow is updated alongside it and is not
            // awaited separately. Each yield waits one frame.
            bumpAnim.FinishAction = () => finished = true;

            while (!finished)
            {
                bumpAnim.Update();
                glowAnim.Update();

                transform.localScale = originalScale * bumpAnim.Value;

                if (outline != null)
                {
                    Color c = outline.color;
                    c.a = glowAnim.Value;
                    outline.color = c;
                }

                yield return 0;
            }

            effectRunning = false;
        }
    }
}
