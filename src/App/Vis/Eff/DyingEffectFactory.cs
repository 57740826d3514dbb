/*
 * Decides how a dying unit disappears. With a positive delay and an Animator, it makes sure the
 * unit's death clip raises OnDeathFadeStart at that delay and returns no effect, leaving the fade
 * to that animation event. Otherwise it returns a TransparencyEffect that fades the unit from 1 to
 * 0 over 1.5 seconds.
 */
using App.Battle.Components;
using UnityEngine;

namespace App.Vis.Eff
{

    public class DyingEffectFactory : IEffectFactory
    {
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Unit;
            public float Delay;
        }

        public IEffect Create( EffectFactoryParam param, Context context)
        {
            var effectParam = param as DyingEffectFactory.Param;
            IEffect resultEffect = null;
            var unit = effectParam.Unit as Visual;
            var animator = unit.GetComponent<Animator>();
            bool useDefault = true;

            // play the death animation with a delay
            if (effectParam.Delay > 0.0f && animator != null)
            {
                var animController = animator.runtimeAnimatorController;
                // Finds the first clip in the controller whose name contains "death" in any letter
                // case, such as Unit_Death or DEATH_2.
                var clip = System.Array.Find(animController.animationClips, x => x.name.ToLowerInvariant().Contains("death"));

                if (clip == null)
                {
                    Dbg.Log.Warning("DyingEffectFactory.Ceate() for visual " + unit.name + " no animation containing death substring found");
                }
                else
                {
                    // is there a death trigger event to fade out and destroy the object?                    
                    var evt = System.Array.Find(clip.events, x => x.functionName == "OnDeathFadeStart");

                    // The event is added only once per clip. A clip that already has
                    // OnDeathFadeStart keeps its existing time even if this call's delay differs.
                    // The Animator is rebound after the clip is changed.
                    if (evt == null)
                    {
                        var newEvent = new AnimationEvent();
                        newEvent.functionName = "OnDeathFadeStart";
                        newEvent.time = effectParam.Delay;

                        clip.AddEvent(newEvent);
                        animator.Rebind();
                    }
                    

                    // Once a death clip is found, the fade is left to the animation, so no effect
                    // is returned even when the event was already present.
                    useDefault = false;
                }


            }

            if (useDefault)
            {
                resultEffect = new TransparencyEffect(unit, 1f, 0f, 1.5f, false);
                resultEffect.Id = "DyingEffect-TransparencyEffect" + unit.Id;
                resultEffect.Owner = unit.gameObject;
            }
            
            return resultEffect;

        }

        public void Create(EffectFactoryParam param, Context context, System.Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null) onEffectCreated(effect);
        }
    }

}
