/*
 * Tutorial step that sets a custom minimum zoom on the battle camera, then eases its orthographic
 * size toward the camera's ZoomMin limit.
 */
using System;
using UnityEngine;
using App.Vis;

namespace App.Tut
{
	public class BattleCamRangeAction : TAction
	{
		private float range;
		private float duration;
		private BattleCam battleCam;

		public BattleCamRangeAction(float range, float duration)
		{
			this.range = range;
			this.duration = duration;
		}

		public override void Perform()
		{
			base.Perform(); 
			this.battleCam = UnityEngine.Object.FindObjectOfType<BattleSession>().BattleVisual.Context.BattleEnv.BattleCamera; 
			battleCam.Limits.UseCustomMinZoom = true; 
			battleCam.Limits.CustomMinZoomValue = range;

			// The tween starts from the current orthographic size and has no completion callback,
			// so Perform returns while the zoom is still changing.
			float currentValue = battleCam.Main.orthographicSize;  

			// Tween hack.
			LeanTween.value(Root.Instance.gameObject, currentValue, battleCam.Limits.ZoomMin, duration)
			.setOnUpdate(OnTransitionUpdate)
			.setEase(LeanTweenType.easeOutCubic); 
		}

		private void OnTransitionUpdate(float value)
		{
			battleCam.SetZoom(value, true); 
		}
	}
}
