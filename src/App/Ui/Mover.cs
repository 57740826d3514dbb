/*
 * Moves this object's world position linearly to a target over a given time in a coroutine,
 * calling an optional callback on arrival.
 */
using System;
using UnityEngine;
using System.Collections;

namespace App.Ui
{
    public class Mover : MonoBehaviour
    {
        public Vector3 originalWPos;

        private Coroutine coroutine;

        public void Move(Vector3 toWPos, float time, Action onFinish = null)
        {
            // A new move stops the running one, and a stopped move never calls its onFinish.
            Stop();
            coroutine = StartCoroutine(MoveInternalCoroutine(toWPos, time, onFinish));
        }

        private IEnumerator MoveInternalCoroutine(Vector3 dstWPos, float time, Action onFinish)
        {
            var startTime = Time.time;
            originalWPos = transform.position;
            var dir = dstWPos - originalWPos;
            // Only x and y change; z keeps its starting value.
            dir.z = 0; // Just for sure to not fade by accidently +-z.
            while (true)
            {
                // Get t from <0 .. 1>.
                var t = Mathf.Min((Time.time - startTime) / time, 1.0f);
                // Example: with time 2, one elapsed second gives t 0.5, which is halfway. The loop
                // ends on the frame t reaches 1, placing the object exactly at the target x and y.
                transform.position = originalWPos + t*dir;
                if (t == 1.0f)
                {
                    break;
                }
                yield return 0;
            }

            if (onFinish != null)
                onFinish();
        }

        public void Stop()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }
    }
}
