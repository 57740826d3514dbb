using System.Collections;
using UnityEngine;

namespace App.Ui
{
    public static class WaitCoroutine
    {
        /// <summary>
        /// Length of the wait running now; setting it to 0 ends that wait on its next frame (a
        /// skip button does this).
        /// </summary>
        public static float WaitDuration;

        /// <summary>
        /// A routine for StartCoroutine that ends once the given seconds of scaled time have
        /// passed, or sooner if WaitDuration is lowered meanwhile.
        /// </summary>
        public static IEnumerator Start(float duration)
        {
            WaitDuration = duration;
            float start = Time.time;
            while (Time.time - start < WaitDuration)
            {
                yield return null;
            }
        }
    }
}
