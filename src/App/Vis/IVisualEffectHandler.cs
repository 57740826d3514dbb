/*
 * Adds animator state enter and exit, ground touch, attack, impact and death callbacks to
 * IEffectHandler, so one handler receives all of a visual's animation hooks.
 */
using UnityEngine;

namespace App.Vis 
{
	public interface IVisualEffectHandler : IEffectHandler {
		void OnAnimStateEnter(VisualState state, AnimatorStateInfo stateInfo);
		void OnAnimStateExit(VisualState state, AnimatorStateInfo stateInfo);

		void OnGroundTouchEvent (AnimationEvent evt);
		void OnAttackEvent ();
		void OnImpactEvent ();
		void OnDeath();
	}
}
