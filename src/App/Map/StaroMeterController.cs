/*
 * Shows progress from 0 to 1 as a vertical fill bar plus up to three stars, and can fire the
 * animator's unlock trigger.
 */
using UnityEngine;

namespace App.Map
{
    public class StaroMeterController : MonoBehaviour
    {
        [SerializeField]
        GameObject[] stars;

        [SerializeField]
        Renderer fillBar;

        Animator animator;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void PlayIdleAnimation()
        {
        }

        public void PlayUnlockAnimation()
        {
            animator.SetTrigger("unlock");
        }

        public void SetFillAmount(float amount01)
        {
            Vector3 scale = fillBar.transform.localScale;
            // Only the y scale changes; x and z keep their current values.
            scale.y = amount01;
            fillBar.transform.localScale = scale;

            SetStars(amount01);
        }

        void SetStars(float amount01)
        {
            // For 0.5, stars 0 and 1 are shown and star 2 is hidden; 0 hides all three.
            stars[2].SetActive(amount01 > 0.67);
            stars[1].SetActive(amount01 > 0.33);
            stars[0].SetActive(amount01 > 0);
        }
    }
}
