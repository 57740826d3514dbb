/*
 * Animates its transform's x scale to a target over a set time, then MoveBack restores the x scale
 * the latest flip started from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui {
	public class Flipper : MonoBehaviour {

		private float originalScaleX;

		public void Flip(float dstScaleX, float time, Action onFinish) {
			this.StartCoroutine(FlipInternalCoroutine(dstScaleX,time,onFinish));
		}

		/// <summary>
		/// Linear in time: from 1 to -1 over 0.2 s, scale x is 0 at 0.1 s. One more frame passes
		/// after the target before onFinish. originalScaleX is recorded at each start.
		/// </summary>
		private IEnumerator FlipInternalCoroutine(float dstScaleX, float time, Action onFinish) {
			float startTime = Time.time;

			originalScaleX = this.transform.localScale.x;
			float dir = dstScaleX - originalScaleX;

			while (true) {
				float t = Mathf.Min((Time.time - startTime) / time, 1);

				var scale = this.transform.localScale;
				scale.x = originalScaleX + t * dir;
				this.transform.localScale = scale;
				if (t == 1)
					break;

				yield return 0;
			}

			yield return 0;

			if (onFinish != null)
				onFinish();
		}

		public void MoveBack() {
			Vector3 s = this.transform.localScale;
			s.x = originalScaleX;
			this.transform.localScale = s;
		}

	}
}
