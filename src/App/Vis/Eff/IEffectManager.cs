/*
 * Contract for the battle effect manager. It covers a live effect list with Id lookup, factory
 * registration, adding and cancelling effects, pausing and resuming effect animators, a per-frame
 * Update, and Start methods for each kind of battle effect.
 */
using System;
using System.Collections.Generic;
using App.Battle;
using App.Battle.Components;
using UnityEngine;

namespace App.Vis.Eff
{
    public interface IEffectManager
    {
        System.Action<IEffect> OnEffectStarted { get; set; }

        EffectLimiter Limiter { get; set; }

        List<IEffect> Effects { get; }

        void RegisterEffectFactory(string name, IEffectFactory factory);

        IEffect GetEffect(string id);

        /// <summary>
        /// In EffectManager, Add ignores null, runs the effect and then raises OnEffectStarted.
        /// </summary>
        void Add(IEffect effect);

        void Cancel(IEffect effect);

        void Cancel(string id);
        
        void Resume();
        /// <summary>
        /// EffectManager applies the speed to the Animators of its BaseEffect entries; Resume sets
        /// them back to 1.
        /// </summary>
        void Pause(float speed);
        /// <summary>
        /// Meant to be called each frame; EffectManager drops effects that have stopped running
        /// here.
        /// </summary>
        void Update();

        void StartImpactEffect(IVisualUnit attacker, IVisualUnit receiver);

        void StartSplashEffect(IVisualUnit attacker, float position);

        void StartFlashEffect(IVisualUnit unit);

        void StartDyingEffect(IVisualUnit unit, float delay = 0.0f);

        void StartHexCircleEffect(IVisualUnit unit, IVisualUnit owner, string optionalPivot = "");

        void StartTransparencyEffect(IVisualUnit unit, float valueFrom, float valueTo, float duration, bool dontInterpolate = false);
        void StartSummonEffect(IVisualUnit unit, IVisualUnit owner);

        void StartAbilityEffect(IVisualUnit source);

        void StartAttackEffect(IVisualUnit attacker, IVisualUnit target);

        void StartWorldPositionEffect(Vector3 position, string effectName, bool randomYOnPath,string id, string effectDir = null, Action<IEffect> onEffectCreated = null);

        void StartCastEffect(IVisualUnit source, IVisualUnit target, App.Battle.Components.EffectStats stats, EventReporter reporter);

        void StartStatusEffect(IVisualUnit target, string effectName, string effectId, bool stopOnVisualDamage = true, Action<IEffect> onEffectCreated = null);

        void StartUnitCastEffect(string effectName, IVisualUnit caster, IVisualUnit[] sources, int sourceCount, string effectId, Action<IEffect> onEffectCreated = null);

        /// <summary>
        /// EffectManager pairs the enter and exit hooks through VisualEffectParam.Id.
        /// </summary>
        void OnVisualAnimStateEnter(VisualEffectParam param);

        void OnVisualAnimStateExit(VisualEffectParam parama);

        void OnAnimStartEffect(VisualEffectParam param);

        void OnAnimEndEffect(VisualEffectParam param);
    }
}
