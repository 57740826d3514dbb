using System.Collections;
using UnityEngine;

namespace App.Ui
{
    public static class WaitCoroutine
    {
        /// <summary>
        /// A routine that ends after the given seconds of scaled time, for StartCoroutine.
        /// </summary>
        public static IEnumerator Start(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
