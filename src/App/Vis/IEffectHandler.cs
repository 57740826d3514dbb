/*
 * Receives Unity AnimationEvent callbacks that mark the start and end of effects and of trail
 * effects.
 */
using UnityEngine;
namespace App.Vis 
{
	public interface IEffectHandler {
		void OnStartEffectEvent (AnimationEvent animEvent);
		void OnEndEffectEvent (AnimationEvent animEvent);

		void OnTrailEffectStart (AnimationEvent animEvent);
		void OnTrailEffectEnd (AnimationEvent animEvent);
	}
}
