/*
 * Renders a star as an Image whose fillAmount is set directly by the controller. When the star
 * disappears, it triggers "play" on the nearest Animator on this object or a parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class StarTimerView : MonoBehaviour
    {
        Image image;
        Animator animator;

        void Awake()
        {
            image = GetComponent<Image>();
            animator = GetComponentInParent<Animator>();
        }

        public void Set(float coef)
        {
            image.fillAmount = coef;
        }

        public void Disappear()
        {
            animator.SetTrigger("play");
        }
    }
}
