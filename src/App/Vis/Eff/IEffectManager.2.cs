/*
 * Registry and driver for visual effects. Factories are registered by name, effects are added,
 * looked up by id, and cancelled by instance or id, and Update, Pause with a speed, and Resume
 * control them. The Start methods launch effects on visual units or at world positions. The last
 * three accept an optional onEffectCreated callback, matching the callback overload of
 * IEffectFactory.
 */
using System;
using App.Battle;
using App.Battle.Components;
using UnityEngine;
namespace App.Vis.Eff
{
	public interface IEffectManager
	{
		/// <summary>
		/// This is a settable delegate property, not an event, so plain assignment replaces every
		/// earlier handler; use += to keep the others.
		/// </summary>
		Action<IEffect> OnEffectStarted {get; set;}

        EffectLimiter Limiter { get; set; }

		
		void Update();

		void RegisterEffectFactory (string name, IEffectFactory factory);
		void Add (IEffect effect);

		void Cancel (IEffect effect);
		void Cancel (string id);
		void Pause(float speed);
		void Resume ();
		
		IEffect GetEffect(string id);

		void StartImpactEffect (IVisualUnit attacker, IVisualUnit target);
		void StartSplashEffect (IVisualUnit attacker, float position);
		void StartAttackEffect (IVisualUnit attacker, IVisualUnit target);
		void StartFlashEffect (IVisualUnit unit);
		void StartSummonEffect (IVisualUnit unit, IVisualUnit owner);
		void StartDyingEffect (IVisualUnit unit, float delay = 0);
		void StartCastEffect (IVisualUnit source, IVisualUnit target, EffectStats stats, EventReporter reporter);
		void StartHexCircleEffect (IVisualUnit unit, IVisualUnit owner, string optionalPivot = "");
		void StartAbilityEffect (IVisualUnit owner);
		void StartTransparencyEffect(IVisualUnit unit, float valueFrom, float valueTo, float duration, bool dontInterpolate = false);

		/// <summary>
		/// The method returns void, so callers reach the created effect through onEffectCreated or
		/// through GetEffect with the effectId they passed; stopOnVisualDamage defaults to true.
		/// </summary>
		void StartStatusEffect (IVisualUnit target, string effectName, string effectId, bool stopOnVisualDamage = true, Action<IEffect> onEffectCreated = null);
		/// <summary>
		/// The sources array comes with an explicit sourceCount, so the array length alone does not
		/// give the count.
		/// </summary>
		void StartUnitCastEffect(string castEffectName, IVisualUnit caster, IVisualUnit[] sources, int sourceCount, string effectId, Action<IEffect> onEffectCreated = null);
		void StartWorldPositionEffect (Vector3 position, string effectName, bool randomYOnPath, string id, string effectDir = null, Action<IEffect> onEffectCreated = null);


		/// <summary>
		/// Hooks driven by animation events, given a VisualEffectParam at the start and at the end
		/// of an effect.
		/// </summary>
		void OnAnimStartEffect(VisualEffectParam param);
		void OnAnimEndEffect(VisualEffectParam param);
	}
}
