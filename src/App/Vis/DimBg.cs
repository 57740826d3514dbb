/*
 * Provides a sprite backdrop that covers the view and fades its alpha. Awake scales the object to
 * five times the main orthographic camera's visible width and height. Update keeps it centred on
 * the camera at z 0. FadeToAlpha runs a coroutine that changes alpha linearly and then invokes
 * FinishedAction.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Core;

namespace App.Vis
{
	public class DimBg : MonoBehaviourGod
	{
		public Action FinishedAction;
		private SpriteRenderer spriteRen;
		protected override void Awake()
		{
			spriteRen = GetComponent<SpriteRenderer>();
			var scale = new Vector3(Camera.main.orthographicSize * 2 * Camera.main.aspect, Camera.main.orthographicSize * 2, 1);
			scale *= 5;
			transform.localScale = scale;
		}

		public void Update()
		{
			var tpos = Camera.main.transform.position;
			tpos.z = 0;
			transform.position = tpos;
		}

		public void FadeToAlpha(float fromAlpha, float toAlpha, float time)
		{
			StartCoroutine(FadeCoroutine(fromAlpha, toAlpha, time));
		}

		IEnumerator FadeCoroutine(float fromAlpha, float toAlpha, float time)
		{
			var alphaDistance = toAlpha - fromAlpha;
			// time is the length of a full 0-to-1 fade, scaled by the distance actually covered:
			// fading 0 to 0.5 with time 2 lasts 1 second. With equal alphas the loop is skipped.
			float dimTime = Mathf.Abs(alphaDistance) * time;
			float startTime = Time.time;
			var color = spriteRen.color;
			color.a = fromAlpha;
			spriteRen.color = color;
			while (Time.time - startTime < dimTime)
			{
				color = spriteRen.color;
				color.a = fromAlpha + ((Time.time - startTime) / dimTime) * alphaDistance;
				spriteRen.color = color;
				yield return 0;
			}
			// The loop can exit short of the target, so the final alpha is set exactly before the
			// callback runs.
			color = spriteRen.color;
			color.a = toAlpha;
			spriteRen.color = color;
			if (FinishedAction != null)
				FinishedAction();
		}
	}
}
