/*
 * Tutorial step that slides the battle camera horizontally to a target X with an ease-out cubic
 * tween, then runs an optional callback.
 */
using System;
using UnityEngine;
using App.Vis;

namespace App.Tut
{
	public class BattleCamPosAction : TAction
	{
		private Action OnComplete;
		private Vector3 positon;
		private float duration;
		private BattleCam battleCam; 

		public BattleCamPosAction(Vector3 pos, float duration, Action onCompleteAction = null)
		{
			this.positon = pos;
			this.duration = duration;
			this.OnComplete = onCompleteAction;
		}

		public override void Perform()
		{
			base.Perform(); 
			battleCam = UnityEngine.Object.FindObjectOfType<BattleSession>().BattleVisual.Context.BattleEnv.BattleCamera; 
			// Only X is tweened, and each update keeps the camera's current Y and Z, so a move
			// from x 0 to 12 leaves the height untouched. The tween is attached to Root's object,
			// which survives scene loads.
			LeanTween.value(Root.Instance.gameObject, this.battleCam.Main.transform.position.x, positon.x, duration)
				.setEase(LeanTweenType.easeOutCubic)
				.setOnUpdate(OnTransitionUpdate)
				.setOnComplete(OnTransitionComplete);
		}

		private void OnTransitionUpdate(float x)
		{
			Vector3 oldPos = this.battleCam.Main.transform.position; 
			oldPos.x = x; 
			battleCam.SetPosition(oldPos, true); 
		}

		private void OnTransitionComplete()
		{
			if(this.OnComplete != null)
			{
				OnComplete(); 
			}
		}

	}
}
