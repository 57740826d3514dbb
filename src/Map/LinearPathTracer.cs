using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Map
{
    public class LinearPathTracer : MonoBehaviour
    {
        private Vector3 p1;
        private Vector3 p2;

        private Vector3 center;
        private float radius;
        private float angle; 


        public LinearPathTracer()
        {
            
        }

        /// <summary>
        /// Initializes the linear path tracer with the start and end point of the path.
        /// </summary>
        /// <param name="p1">Start point of the path.</param>
        /// <param name="p2">End point of the path.</param>
        public void Init(Vector3 p1, Vector3 p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }


        /// <summary>
        /// Traces the path, calling the callback on each tracing update.
        /// </summary>
        /// <param name="time">Total time of the tracing in seconds.</param>
        /// <param name="curve">Animation curve defining the progress of the tracing over time.</param>
        /// <param name="onProgress">Callback receiving the current position.</param>
        /// <returns></returns>
        public IEnumerator Trace(float time, AnimationCurve curve, Action<Vector3> onProgress)
        {
            // Uses scaled Time.time, so a time scale of 0 stalls the trace.
            float startTime = Time.time;

            // Trace the path.
            while (true)
            {
                // Clamped so the last frame reports progress exactly 1, gets one final callback
                // and ends the loop.
                float progress = Math.Min(1.0f, (Time.time - startTime) / time);
                Vector3 currPos = p1 + (p2 - p1) * curve.Evaluate(progress);


                onProgress(currPos);

                if (progress == 1.0f)
                    break;

                yield return null;
            }
        }
    }
}
