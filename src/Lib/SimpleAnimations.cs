/*
 * Two float animations measured from Time.time at Start and advanced by calling Update each frame.
 * SimpleCurveAnimation samples an AnimationCurve; SimpleFloatAnimation interpolates linearly
 * between time/value key frames. When the time runs out, each stops, calls FinishAction and
 * restarts if Looped.
 */
using Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib
{
	public class SimpleCurveAnimation : ISimpleAnimation< float >
	{
		protected float startTime;
		protected float value;
		protected bool running;
		public AnimationCurve curve;

		public SimpleCurveAnimation() {

		}

		public Action FinishAction { get; set;}
		public bool Looped { get; set;}

		public float Value {
			get { return value; }
		}

		public static SimpleCurveAnimation Create( AnimationCurve curve, bool looped, Action finishAction ) {
			return new SimpleCurveAnimation() { curve = curve, FinishAction = finishAction, Looped = looped };
		}

		public void Start() {
			startTime = Time.time;
			running = true;
		}

		public void Update() {
			if (running) {
				bool finished = true;
				value = CurrentValue( ref finished );

				if (finished == true) {
					// Cleared before FinishAction, so the callback may call Start itself.
					running = false;
					if (FinishAction != null) {
						FinishAction();
					} 

					if (Looped) {
						Start();
					}
				}
			}
		}

		protected float CurrentValue( ref bool finished ) {

			float dur = Time.time - startTime;
			var result = curve.Evaluate( dur );
			// Finished once elapsed time passes the last key's time; the value is still sampled on
			// that frame.
			finished = dur > curve.keys[ curve.length - 1 ].time;
			return result;
		}
	}

	public class SimpleFloatAnimation : ISimpleAnimation< float >
	{
		protected float startTime;
		protected float value;
		protected bool running;

		public SimpleFloatAnimation() {

		}

		public Action FinishAction { get; set;}
		public bool Looped { get; set;}

		public float Value {
			get { return value; }
		}

		public List< KeyValuePair< float, float > > keyFrames { get; set; }

		/// <summary>
		/// Expects a flat array with an even count of time/value pairs: [0, 0, 1, 10] gives keys
		/// (0, 0) and (1, 10).
		/// </summary>
		public static SimpleFloatAnimation Create( float[] keyFrames, bool looped, Action finishAction ) {
			var o = new SimpleFloatAnimation();
			o.keyFrames = new List<KeyValuePair<float, float>>( keyFrames.Length / 2 );
			for (int i = 0; i < keyFrames.Length; i += 2) {
				o.keyFrames.Add( new KeyValuePair<float, float>( keyFrames[ i ], keyFrames[ i + 1 ] ) );
			}

			o.FinishAction = finishAction;
			o.Looped = looped;
			return o;
		}

		public void Start() {
			startTime = Time.time;
			running = true;
		}

		public void Update() {
			if (running) {
				bool finished = true;
				value = CurrentValue( ref finished );

				if (finished == true) {
					running = false;
					if (FinishAction != null) {
						FinishAction();
					} 

					if (Looped) {
						Start();
					}
				}
			}
		}

		protected float CurrentValue( ref bool finished ) {

			float now = Time.time;
			// Finds the last key already reached. With keys (0, 0) and (1, 10), 0.25 s after
			// Start: index 0, alpha 0.25, value 2.5. From 1 s on, the index is the last key, so
			// the value is 10 and the animation is finished.
			var lowerIndex = keyFrames.FindLastIndex( x => x.Key + startTime <= now );

			float result = keyFrames[ keyFrames.Count - 1 ].Value;
			finished = true;
			if (lowerIndex < keyFrames.Count - 1) {
				var alpha = ( now - startTime - keyFrames[ lowerIndex ].Key ) / (keyFrames[ lowerIndex + 1 ].Key - keyFrames[ lowerIndex ].Key);
				result = alpha * (keyFrames[ lowerIndex + 1 ].Value - keyFrames[ lowerIndex ].Value) + keyFrames[ lowerIndex ].Value;
				finished = false;
			}

			return result;
		}
	}
}
