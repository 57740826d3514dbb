/*
 * Ties an effect's lifetime to its Animator. A non-looped effect counts as running until base
 * layer 0 reaches a state named "Finished". A looped effect never ends on its own, and Update
 * sends it back to "Playing" whenever it reaches "Finished".
 */
using Core;
using UnityEngine;

namespace App.Vis.Eff
{
    public class AnimationEffect : BaseEffect
    {
        protected Animator animator;

        protected override void Awake()
        {
            base.Awake();
            // The Animator must sit on the same GameObject, because IsRunning and Update read
            // layer 0 from it without a null check.
            animator = GetComponent<Animator>();
        }

        public override bool IsRunning()
        {
            if (Looped)
            {
                return true;
            }
            else
            {
                return !animator.GetCurrentAnimatorStateInfo(0).IsName("Finished");
            }
        }

        public override void Update()
        {
            base.Update();

            if (Looped)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Finished"))
                {
                    animator.Play("Playing");
                }
            }
        }
    }
}
