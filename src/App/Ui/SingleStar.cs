/*
 * Controls one star in a StarsController row. Fill is the star's first child. Animation events are
 * relayed: "start_particles" plays the row's particles and "finished" removes the fill's front
 * canvas. SetToFront and SetToBack add and remove that canvas.
 */
using UnityEngine;

namespace App.Ui
{
    public class SingleStar : MonoBehaviour
    {
        public Animator Animator { get; private set; }
        private StarsController starsController;

        public GameObject Fill { get { return transform.GetChild(0).gameObject; } }

        private void Awake()
        {
            Animator = GetComponent<Animator>();
            // The row controller is looked up once here, and both animation events and SetToFront
            // depend on it.
            starsController = gameObject.GetComponentInParent<StarsController>();
        }

        public void OnAnimationEvent(string name)
        {
            if (name.Equals("start_particles"))
            {
                starsController.PlayParticles();
            }
            else if (name.Equals("finished"))
            {
                SetToBack();
            }
        }

        public void SetToFront()
        {
            var canvas = Fill.GetComponent<Canvas>();
            // An existing canvas is reused, so repeated calls never try to add a second one.
            if (canvas == null)
            {
                canvas = Fill.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            // The fill draws 250 above the row's parent canvas, so a parent at order 100 gives
            // 350.
            canvas.sortingOrder = starsController.GetComponentInParent<Canvas>().sortingOrder + 250;
        }

        public void SetToBack()
        {
            var canvas = Fill.GetComponent<Canvas>();
            if (canvas != null)
            {
                Destroy(canvas);
            }
        }
    }
}
