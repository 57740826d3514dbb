/*
 * Turns animation events, animator state changes, health changes, visibility changes and status
 * effects into actions on one Visual. Effects are started through StartEffectOnVisual and stopped
 * through AnimEndEffect, and each start/end pair is matched only by an Id string built from the
 * same pieces: clip or state name or a fixed tag, prefab name, the visual's game object instance
 * id, and sometimes the event's string parameter. Attack, impact, death and sound events go to the
 * battle sound handler through the visual's context. Health changes update the Bar addon, raise
 * the visual's callbacks and pass the health percentage to every ValueChangeReactor.
 */
using App.Vis.Addons;
using App.Battle.Components;
using Core;
using System;
using UnityEngine;
using App.Vis.Eff;

namespace App.Vis
{
    public class VisualHandler
	{
		/// <summary>
		/// The visual that every handler method reads from and acts on; it is set once in the
		/// constructor.
		/// </summary>
		private Visual visual;

		public VisualHandler( Visual visual)
		{
			this.visual = visual;
		}

		/// <summary>
		/// Skipped when the prototype opts out. The battle environment supplies the prefab and
		/// colour, and the event's string parameter is passed on as the transform name.
		/// </summary>
		public void OnGroundTouchEvent(AnimationEvent animEvent )
		{
			if ( visual.Prototype.DontUseGroundTouchEffect )
			{
				return;
			}

            if (visual.AnimStartEffect != null)
            {
                GameObject groundTouchPrefab = visual.context.BattleEnv.GroundTouchPrefab;

                // The Id has no per-event part, so on one visual every ground touch reuses the
                // same Id.
                visual.StartEffectOnVisual("GroundTouch" + groundTouchPrefab.name + visual.gameObject.GetInstanceID(),
                        groundTouchPrefab,
                        animEvent.stringParameter,
						1,
                        animEvent.floatParameter == 0f ? 1f : animEvent.floatParameter,
                        visual.context.BattleEnv.GroundTouchColor);
            }
		}

		/// <summary>
		/// Start and end must carry the same prefab and string parameter, because both build the Id
		/// "TrailEffect" + prefab name + instance id + string parameter. For example, prefab
		/// "Slash" on instance 1234 with string "Hand" gives "TrailEffectSlash1234Hand".
		/// </summary>
		public void OnTrailEffectStart(AnimationEvent animEvent)
		{
            if (visual.AnimStartEffect != null)
            {
                // The event's object reference must be a GameObject. Otherwise the cast yields
                // null and reading its name throws.
                GameObject trailPrefab = animEvent.objectReferenceParameter as GameObject;
                visual.StartEffectOnVisual("TrailEffect" + trailPrefab.name + visual.gameObject.GetInstanceID() + animEvent.stringParameter, 
                        trailPrefab, 
                        animEvent.stringParameter, 
                        0,
                        animEvent.floatParameter == 0f ? 1f : animEvent.floatParameter, 
                        Color.white);
            }
		}

		/// <summary>
		/// Passes only the Id, rebuilt exactly as in OnTrailEffectStart, so the effect it ends is
		/// whichever one holds that Id.
		/// </summary>
		public void OnTrailEffectEnd(AnimationEvent animEvent)
		{
            if (visual.AnimEndEffect != null)
            {
                GameObject trailPrefab = animEvent.objectReferenceParameter as GameObject;

                visual.AnimEndEffect( new VisualEffectParam() { Id = "TrailEffect" + trailPrefab.name + visual.gameObject.GetInstanceID() + animEvent.stringParameter });
            }
		}

		/// <summary>
		/// The Id starts with the playing clip's name, so only an end event from the same clip with
		/// the same prefab can stop this effect. The int parameter is passed through unchanged.
		/// </summary>
		public void OnStartEffectEvent(AnimationEvent animEvent )
		{ 
			visual.StartEffectOnVisual( animEvent.animatorClipInfo.clip.name + (animEvent.objectReferenceParameter as GameObject).name + visual.gameObject.GetInstanceID(),
                    animEvent.objectReferenceParameter as GameObject,
                    animEvent.stringParameter,
                    animEvent.intParameter,
                    animEvent.floatParameter == 0f ? 1f : animEvent.floatParameter,
                    Color.white);
		}

        /// <summary>
        /// The event's object reference is played as an AudioClip through the battle sound handler.
        /// </summary>
        public void OnSfxEvent(AnimationEvent animEvent)
        {
            visual.context.BattleVis.SoundHandler.PlayClip(animEvent.objectReferenceParameter as AudioClip);
        }

        /// <summary>
        /// This event, like impact and death below, reaches the sound handler only when the visual
        /// has a context. Without one it does nothing.
        /// </summary>
        public void OnAttackEvent()
        {
            if (visual.context != null)
            {
                visual.context.BattleVis.SoundHandler.OnAttack(visual);
            }
        }

        public void OnImpactEvent()
        {
            if (visual.context != null)
            {
                visual.context.BattleVis.SoundHandler.OnImpact(visual);
            }
        }

        public void OnDeath()
        {
            if (visual.context != null)
            {
                visual.context.BattleVis.SoundHandler.OnDeath(visual);
            }
        }

		/// <summary>
		/// Rebuilds the Id exactly as OnStartEffectEvent does. It only matches when the clip name
		/// and prefab are the same.
		/// </summary>
		public void OnEndEffectEvent(AnimationEvent animEvent )
		{	
			if ( visual.AnimEndEffect != null )
			{
				visual.AnimEndEffect( new VisualEffectParam() { Id = animEvent.animatorClipInfo.clip.name + (animEvent.objectReferenceParameter as GameObject).name + visual.gameObject.GetInstanceID()});
			}
		}

		public void OnAnimStateEnter(VisualState state,AnimatorStateInfo stateInfo )
		{
            // Takes the first StateEffect whose State equals the VisualState's Name. With no
            // match, nothing starts.
            Prototype.StateEffect stateEffect = visual.Prototype.StateEffects.Find(x => x.State == state.Name);
            if (stateEffect != null)
            {
                // Uses the entry's TransformName with fixed values -1 and 1. The Id is state name
                // + prefab name + instance id.
                visual.StartEffectOnVisual(stateEffect.State + stateEffect.EffectPrefab.name + visual.gameObject.GetInstanceID(), 
                        stateEffect.EffectPrefab, 
                        stateEffect.TransformName,
                        -1,
                        1f, 
                        Color.white);
            }
		}

		public void OnAnimStateExit(VisualState state,AnimatorStateInfo stateInfo )
		{	
			// Rebuilds the same Id as on entry, so leaving the state ends the effect that entering
			// it started.
			Prototype.StateEffect stateEffect = visual.Prototype.StateEffects.Find( x=>x.State == state.Name);
            if (stateEffect != null && visual.AnimEndEffect != null)
            {
                var e = new VisualEffectParam() { Id = stateEffect.State + stateEffect.EffectPrefab.name + visual.gameObject.GetInstanceID() };
                visual.AnimEndEffect( e);
            }
		}

		public virtual void OnDamage()
		{
			// Matches the exact Bar type; a subclass of Bar is not found by this comparison.
			Bar bareAddOn = visual.AddonList.Find(x=>x.GetType() == typeof(Bar)) as Bar;

			if ( bareAddOn != null )
			{
				bareAddOn.UpdateHealth();
				bareAddOn.Bumb();
			}

            if (visual.OnVisualHit != null)
            {
                // Scales the percentage down for the hit callback; for example, 35 becomes 0.35.
                visual.OnVisualHit(visual, ((float)visual.HealthInPercentage())/100);
            }

			// At zero health or below, the bar is hidden and OnVisualDamaged is raised. Only
			// characters switch to ToDying; other visual types keep their animation state.
			if (visual.Health <= 0)
			{
				if ( bareAddOn != null )
				{
					bareAddOn.gameObject.SetActive(false);
				}

				if ( visual.OnVisualDamaged != null )
				{
					visual.OnVisualDamaged( visual);
				}

                if (visual.Type == Visual.VisType.Character)
                {
                    visual.SetAnimationState(AnimationStates.ToDying);
                }

			}
            
            // Reactors are notified on every hit, after the death handling, and receive the
            // unscaled percentage.
            var healhtInPerc = visual.HealthInPercentage();
            visual.ValueChangeReactors.ForEach(x => x.ValueChanged( healhtInPerc ));
		}

		/// <summary>
		/// Re-activates the bar, which OnDamage hides at zero health, and refreshes it. Reactors
		/// get the current percentage.
		/// </summary>
		public virtual void OnAdd()
		{
			Bar bareAddOn = visual.AddonList.Find(x=>x.GetType() == typeof(Bar)) as Bar;

			if ( bareAddOn != null )
			{
				bareAddOn.gameObject.SetActive(true);
				bareAddOn.UpdateHealth();
			}

            var healhtInPerc = visual.HealthInPercentage();
            visual.ValueChangeReactors.ForEach(x => x.ValueChanged(healhtInPerc));
		}

		public void OnAnimationStart()
		{
			// Every sprite swapper on CommonReset restores its original sprite when an animation
			// starts.
			visual.CommonReset.SpriteSwappers.ForEach(x=>x.RestoreOriginalSprite());
		}

        public void OnBecameVisible()
        {
            // Sends a BecameVisible UI event named after the game object before invoking the
            // callback. OnBecameInvisible only invokes its callback and sends no event.
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.BecameVisible, visual.gameObject.name, null).Send();
            if (visual.BecameVisibleAction != null)
            {
                visual.BecameVisibleAction(visual);
            }
        }

		public void OnBecameInvisible()
		{
            if (visual.BecameInvisibleAction != null)
            {
                visual.BecameInvisibleAction(visual);
            }
		}

        /// <summary>
        /// Applying and removing mind control both call Flip.
        /// </summary>
        public void OnMindControllApplied()
        {
            visual.Flip();
        }

        public void OnMindControlRemoved()
        {
            visual.Flip();
        }

        /// <summary>
        /// Fear flips the visual and switches it to ToRunning. Removing fear only flips and does
        /// not change the animation state.
        /// </summary>
        public void OnFearApplied()
        {
            visual.Flip();
            visual.SetAnimationState(AnimationStates.ToRunning);
        }

        public void OnFearRemoved()
        {
            visual.Flip();
        }
	}
}
