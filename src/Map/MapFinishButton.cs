/*
 * Drives the finish button's visuals and input through Animator triggers for unlock, lock, pop-in
 * and jump-out. The pop-in and jump-out coroutines wait on flags that only AnimationEnded clears,
 * when it is called with the clip name "PopIn" or "JumpOut". The collider is switched off during
 * these animations so clicks are ignored, and it is switched on once the button is unlocked. A
 * mouse-up calls OnClick unless the pointer is over a UI element.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

using Lib;
using Lib.Vis;

namespace Map 
{

	public class MapFinishButton : MonoBehaviour
	{

        public Action OnClick;

        [SerializeField]
        private GameObject enpowered;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Collider2D collider2;

        private bool jumpInAnimRunning = false;
        private bool jumpOutAnimRunning = false;

        public bool Locked = false;


		void Awake() 
        {
            // The empowered marker starts hidden until SetEnpowered turns it on.
            enpowered.gameObject.SetActive(false);
        }

        /// <summary>
        /// FinishButtonUnlock starts this coroutine on its own component, so it keeps running while
        /// this object is inactive. The coroutine activates the object after a one-second wait.
        /// </summary>
        public IEnumerator PlayUnlockAnim()
        {
			// Wait for everything to load.
			yield return new WaitForSeconds(1.0f);
			this.gameObject.SetActive(true);

			// play the animation
			animator.SetTrigger("unlock");

			yield return new WaitForSeconds(1.0f);
			this.SetColliderActive(true);
		}

        public void SetUnlockState()
        {
            SetColliderActive(true);
            // Playing "Unlocked" at normalized time 1 jumps straight to the final frame, with no
            // visible animation.
            animator.Play("Unlocked", 0, 1.0f);
        }

        public IEnumerator PlayPopInAnimation()
        {
			SetColliderActive (false);
            jumpInAnimRunning = true;
            animator.SetTrigger("popin");
            // There is no timeout, so the wait ends only when AnimationEnded reports "PopIn".
            while (jumpInAnimRunning)
            {
                yield return null;
            }

            jumpInAnimRunning = false;
        }

        public IEnumerator PlayJumpOutAnimation()
        {
			SetVisible (true);
			SetColliderActive (false);
            jumpOutAnimRunning = true;
            animator.SetTrigger("jumpout");
            // Like the pop-in wait, this loop ends only when AnimationEnded reports "JumpOut".
            while (jumpOutAnimRunning)
            {
                yield return null;
            }

            jumpOutAnimRunning = false;
        }

		public IEnumerator PlayLockAnim()
        {
            animator.SetTrigger("lock");
            SetColliderActive(false);
			// The trigger and the collider change happen at once; the coroutine finishes without
			// waiting for the lock animation.
			yield break;
		}

        public void SetEnpowered(bool isEnpowered)
        {
            this.enpowered.SetActive(isEnpowered);
        }

		public void SetVisible(bool visible)
        {
			gameObject.SetActive(visible);
		}

		public void SetColliderActive(bool active)
        {
			this.collider2.enabled = active;
		}

        void OnMouseUp()
        {
            if(OnClick != null)
            {
                // Clicks that land over a UI element are dropped.
                if(Utils.IsPointerOverUIObject())
                    return;

                OnClick();
            }
        }

        public void AnimationEnded(string animName)
        {
            if(animName == "PopIn")
            {
                jumpInAnimRunning = false;
            }
            else if(animName == "JumpOut")
            {
                jumpOutAnimRunning = false;
            }
        }
	}

}
