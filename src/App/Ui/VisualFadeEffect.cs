/*
 * Cross-fades two unit visuals through white. The old visual's effect goes from 0 to 1 over the
 * fade time, then the callback runs, then the new visual's effect goes from 1 back to 0. Both
 * visuals get GachaMat from a prefab loaded from Resources. Because each frame divides by
 * SpeedCoef, raising it mid-run shortens what remains; for example, a 0.4 s fade at coefficient 5
 * takes 0.08 s.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib;
using App.Db;
using App.Usr.Data;
using App.Vis;

namespace App.Ui
{
	public class VisualFadeEffect : MonoBehaviour
	{
		private SimpleFloatAnimation fadeToWhiteAnim;
		private float fadeTime;

		public float SpeedCoef = 1f;

		private float scaledFadeTime {
			get {
				return fadeTime / SpeedCoef;
			}
		}
	
		public IEnumerator Run (App.Vis.Visual oldVisual, App.Vis.Visual newVisual, float fadeDuration, Action oldVisualInWhite)
		{
			oldVisual.SetMaterial ((Resources.Load ("Prefabs/Battle/VisualMaterials") as GameObject)
				.GetComponent <VisualMaterials>().GachaMat);
			
			oldVisual.ChangeMaterialEffect (0f);
			
			fadeTime = fadeDuration;

			float startTime = Time.time;

			while (true) {
				float delta = Math.Min(1, (Time.time - startTime) / scaledFadeTime);

				oldVisual.ChangeMaterialEffect (delta);
				
				// Delta is clamped to exactly 1, so this equality check does end the loop.
				if (delta == 1) {
					break;
				}

				yield return 0;
			}

			oldVisualInWhite ();
			
			newVisual.SetMaterial ((Resources.Load ("Prefabs/Battle/VisualMaterials") as GameObject)
				.GetComponent <VisualMaterials> ().GachaMat);
			
			newVisual.ChangeMaterialEffect (1f);

			startTime = Time.time;

			while (true) {
				float delta = Math.Min(1, (Time.time - startTime) / scaledFadeTime);
				
				newVisual.ChangeMaterialEffect (1f - delta);

				if (delta == 1) {
					break;
				}

				yield return 0;
			}
		}
	}
}
