/*
 * Shows one energy segment as full, empty or partly filled by toggling three images. It plays a
 * bump animation on its Animator when a partly filled segment becomes full.
 */
using App.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class NewEnergyBarSegment : MonoBehaviour
    {
        [SerializeField]
        private Image fullImage;

        [SerializeField]
        private Image emptyImage;

        [SerializeField]
        private Image partialImage;

        public enum State
        {
            Visible,
            Invisible,
            PartialVisible
        }

        private State state;
        private Animator animator;
        void Awake()
        {
            // Starting as Invisible means a segment that is full on the first frame does not bump.
            state = State.Invisible;
            animator = GetComponent<Animator>();
        }

        public void SetVisible()
        {
            fullImage.enabled = true;
            emptyImage.enabled = false;
            partialImage.enabled = false;
            
            ChangeState(State.Visible);
        }

        public void SetInvisible()
        {
            fullImage.enabled = false;
            emptyImage.enabled = true;
            partialImage.enabled = false;
            
            ChangeState(State.Invisible);
        }

        /// <summary>
        /// c is the fraction passed by the bar, expected between 0 and 1. It scales the partial
        /// image horizontally over the empty image, which stays enabled.
        /// </summary>
        public void SetPartialyVisible(float c)
        {
            fullImage.enabled = false;
            emptyImage.enabled = true;
            partialImage.enabled = true;
            Vector3 newScale = partialImage.transform.localScale;
            newScale.x = c;
            partialImage.transform.localScale = newScale;
            
            ChangeState(State.PartialVisible);
        }

        /// <summary>
        /// Only the PartialVisible to Visible transition triggers the bump, so a segment jumping
        /// straight from empty to full plays nothing.
        /// </summary>
        private void ChangeState(State state)
        {
            if (this.state == State.PartialVisible && state == State.Visible)
            {
                animator.SetTrigger("bump");
            }

            this.state = state;
        }
    }
}
