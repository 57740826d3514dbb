/*
 * Swings the object back and forth around its Z axis without end. It starts with a tween to a
 * random negative angle. Each finished swing waits a random time, then tweens to a random angle on
 * the other side. Every swing picks a random duration, and all swings share the same easing and
 * update callback.
 */
using UnityEngine;

namespace App.Vis
{
    
    public class CageHangingEffect : MonoBehaviour
    {
        public float MinWait;
        public float MaxWait;

        public float MinPositiveZ = 3;
        public float MaxPositiveZ = 7;

        public float MinNegativeZ = -3;
        public float MaxNegativeZ = -7;

        public float MinDruation = 2;
        public float MaxDuration = 5;
        
        public LeanTweenType TweenType = LeanTweenType.easeInOutCubic;


        void Start()
        {
            SwingLeft();
        }

        private void SwingLeft()
        {
            // With the defaults the target angle falls between -7 and -3 degrees.
            float randomAngle= Random.Range(MaxNegativeZ, MinNegativeZ);
            float randomDuration = Random.Range(MinDruation, MaxDuration);

            LeanTween.rotateZ(gameObject, randomAngle, randomDuration).setOnUpdate(OnUpdate).setOnComplete(OnLeftSwingCompleted).setEase(TweenType);
        }


        private void SwingRight()
        {
            float randomAngle = Random.Range(MinPositiveZ, MaxPositiveZ);
            float randomDuration = Random.Range(MinDruation, MaxDuration);

            LeanTween.rotateZ(gameObject, randomAngle, randomDuration).setOnUpdate(OnUpdate).setOnComplete(OnRightSwingCompleted).setEase(TweenType);
        }




        private void OnLeftSwingCompleted()
        {
            float randomWait = Random.Range(MinWait, MaxWait);
            Invoke("SwingRight", randomWait);
        }

        private void OnRightSwingCompleted()
        {
            float randomWait = Random.Range(MinWait, MaxWait);
            Invoke("SwingLeft", randomWait);
        }



        /// <summary>
        /// Writes the tweened value as the whole rotation, so X and Y rotation go back to zero on
        /// every frame of a swing.
        /// </summary>
        private void OnUpdate(float value)
        {
            transform.rotation = Quaternion.Euler(0,0,value);
        }

    }
}
