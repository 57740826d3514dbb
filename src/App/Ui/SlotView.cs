/*
 * Slot visuals: Awake caches the first child's Image as the frame, along with the Animator that
 * Select and Deselect drive.
 */
using App.Ui;
using Lib.Ui;
using UnityEngine.UI;

namespace App.Ui
{
    public class SlotView : Component
    {
        public Image FrameImg {
            get { return frameImage; }
        }
        
        protected override void Awake () {
            frameImage = transform.GetChild(0).gameObject.GetComponent<Image>();
            animator = GetComponent<UnityEngine.Animator>();
        }

        public void Select () {
            // The selected flag means repeated calls fire no extra trigger, so select and deselect
            // triggers alternate.
            if (!selected) {
                animator.SetTrigger("select");
                selected = true;
            }
        }

        public void Deselect () {
            if (selected) {
                animator.SetTrigger("deselect");
                selected = false;
            }
        }
        
        private UnityEngine.Animator animator;
        private UnityEngine.UI.Image frameImage;
        private bool selected;
    }
}
