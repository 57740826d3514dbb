/*
 * Shows how many stars are filled and plays the animation for a newly added star. starAdded is
 * 1-based, so star 1 is starList[0].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class StarsController : MonoBehaviour
    {
        [SerializeField]
        private List<SingleStar> starList;
        [SerializeField]
        private ParticleSystem particles;

        public void SetStars(int stars)
        {
            for (int i = 0; i < starList.Count; i++)
            {
                var star = starList[i];
                // Resets any speed-up left by Finish.
                star.Animator.speed = 1;
                // With 3 stars and five entries in the list, the first three fills are shown and
                // the last two are hidden.
                star.Fill.SetActive(i < stars);
            }
        }

        public IEnumerator PlayStarAddAnimation(int starAdded)
        {
            var animator = GetStarAnimator(starAdded);
            // Moves the star's parent last so it draws above its siblings during the animation.
            starList[starAdded - 1].transform.parent.SetAsLastSibling();
            starList[starAdded - 1].Fill.gameObject.SetActive(true);
            starList[starAdded - 1].SetToFront();
            animator.SetTrigger("play");
            animator.enabled = true;
            // Waits a fixed 2.4 s and then calls SetToBack, whether or not the "finished" event
            // has already done so.
            yield return new WaitForSeconds(2.4f);
            starList[starAdded - 1].SetToBack();
        }

        public void PlayParticles()
        { particles.Play(); }

        public void Finish()
        {
            starList.ForEach(delegate(SingleStar x)
            {
                // Runs every star animator at 100x speed to rush it to the end. SetStars sets the
                // speed back to 1.
                x.Animator.speed = 100f;
            });
        }

        private Animator GetStarAnimator(int star) { return starList[star-1].Animator; }
    }
}
