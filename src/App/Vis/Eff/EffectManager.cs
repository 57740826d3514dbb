/*
 * Owns the list of live effects and the named factories that build them. Each Start method wraps
 * its arguments in the matching factory's Param and asks the factory registered under a Defs.Eff
 * key to create the effect. The result goes through Add, which sets the manager back reference,
 * runs the effect and raises OnEffectStarted. Update advances every effect and stops and drops
 * those no longer running. Cancel and the animation end hooks stop effects early by reference or
 * by Id.
 */
using System;
using System.Collections.Generic;
using App.Battle;
using App.Battle.Components;
using UnityEngine;

namespace App.Vis.Eff
{
    public class EffectManager :  App.Vis.Eff.IEffectManager
    {
        public class Config
        {
            /// <summary>
            /// Factories to register at construction, keyed by the names that the Start methods
            /// look up.
            /// </summary>
            public Dictionary<string, App.Vis.Eff.IEffectFactory> Factories = new Dictionary<string, App.Vis.Eff.IEffectFactory>();
        }

        private List<IEffect> effects;
        private Context context;
        private Dictionary<string, IEffectFactory> factories;


        /// <summary>
        /// The limiter starts empty; custom limiters are registered on it later.
        /// </summary>
        public EffectManager(Context context, EffectManager.Config config)
        {
            factories = new Dictionary<string, IEffectFactory>();

            effects = new List<IEffect>();

            this.context = context;

            Limiter = new EffectLimiter();

            foreach (var factory in config.Factories)
            {
                RegisterEffectFactory(factory.Key, factory.Value);
            }
        }

        /// <summary>
        /// Raised after an effect has been added and run.
        /// </summary>
        public Action<IEffect> OnEffectStarted { get; set; }

        public EffectLimiter Limiter { get; set; }

        /// <summary>
        /// Returns the live list itself, so changes made through it affect what Update processes.
        /// </summary>
        public List<IEffect> Effects
        {
            get
            {
                return effects;
            }
        }

        /// <summary>
        /// The first factory registered under a name wins; later ones with that name are silently
        /// ignored.
        /// </summary>
        public void RegisterEffectFactory(string name, IEffectFactory factory)
        {
            if (!factories.ContainsKey(name))
            {
                factories.Add(name, factory);
            }
        }

        /// <summary>
        /// Returns the first effect with a matching Id, or null if none matches.
        /// </summary>
        public IEffect GetEffect(string id)
        {
            return effects.Find((x) =>
            {
                return x.Id == id;
            });
        }

        /// <summary>
        /// Sets every child Animator of each BaseEffect back to speed 1, whatever speed Pause set.
        /// Effects that are not BaseEffect are left untouched.
        /// </summary>
        public void Resume()
        {
            foreach (var item in effects)
            {
                var eff = item as BaseEffect;

                if (eff!=null)
                {
                    Array.ForEach(eff.GetComponentsInChildren<Animator>(),(x) =>
                    {
                        x.speed = 1f;
                    });
                }      
            }
        }
        /// <summary>
        /// Sets the given speed on each child Animator of every BaseEffect, so 0 freezes them and
        /// 0.5 halves their playback speed.
        /// </summary>
        public void Pause(float speed)
        {
            foreach (var item in effects)
            {
                var eff = item as BaseEffect;
                if (eff != null)
                {
                    Array.ForEach(eff.GetComponentsInChildren<Animator>(), (x) =>
                    {
                        x.speed = speed;
                    });
                }
            }
        }

        /// <summary>
        /// After an effect's Update, a finished effect is stopped and removed, and i steps back so
        /// the next entry is not skipped. For example, with [A, B, C] and A finished at i = 0, A is
        /// removed, i returns to 0, and B is updated next.
        /// </summary>
        public void Update()
        {
            for (var i = 0; i < effects.Count; i++)
            {
                effects[i].Update();

                if (!effects[i].IsRunning())
                {
                    effects[i].Stop();

                    effects.RemoveAt(i--);
                }
            }
        }

        public void StartImpactEffect(IVisualUnit attacker, IVisualUnit receiver)
        {
            // Indexing factories throws if no factory was registered under this key. The same
            // holds for every Start method.
            factories[Defs.Eff.Impact].Create(new ImpactEffectFactory.Param()
            {
                Attacker = attacker,
                Receiver = receiver
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartSplashEffect(IVisualUnit attacker, float position)
        {
            factories[Defs.Eff.Splash].Create(new SplashEffectFactory.Param()
            {
                Attacker = attacker,
                Position = position
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartFlashEffect(IVisualUnit unit)
        {
            factories[Defs.Eff.Flash].Create(new FlashEffectFactory.Param()
            {
                Unit = unit
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        /// <summary>
        /// With a positive delay, the dying factory can return null, which Add ignores.
        /// </summary>
        public void StartDyingEffect(IVisualUnit unit, float delay = 0.0f)
        {
            factories[Defs.Eff.Die].Create(new DyingEffectFactory.Param()
            {
                Unit = unit,
                Delay = delay
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartHexCircleEffect(IVisualUnit unit, IVisualUnit owner, string optionalPivot = "")
        {
            factories[Defs.Eff.Hex].Create(new HexCircleEffectFactory.Param()
            {
                Unit = unit,
                Owner = owner,
                OptionalPivot = optionalPivot
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartTransparencyEffect(IVisualUnit unit, float valueFrom, float valueTo, float duration, bool dontInterpolate = false)
        {
            factories[Defs.Eff.Transparency].Create(new TransparencyEffectFactory.Param()
            {
                Unit = unit,
                ValueFrom = valueFrom,
                ValueTo = valueTo,
                Duration = duration,
                DontInterpolate = dontInterpolate
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartSummonEffect(IVisualUnit unit, IVisualUnit owner)
        {
            factories[Defs.Eff.Summon].Create(new SummonEffectFactory.Param()
            {
                Unit = unit,
                Owner = owner
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartAbilityEffect(IVisualUnit source)
        {
            factories[Defs.Eff.StaffAbility].Create(new StaffAbilityEffectFactory.Param()
            {
                Source = source,
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        public void StartAttackEffect(IVisualUnit attacker, IVisualUnit target)
        {
            factories[Defs.Eff.Attack].Create(new AttackEffectFactory.Param()
            {
                Attacker = attacker
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }

        /// <summary>
        /// onEffectCreated is called only after the effect has been added and run.
        /// </summary>
        public void StartWorldPositionEffect(Vector3 position, string effectName, bool randomYOnPath, string id, string effectDir = null, Action<IEffect> onEffectCreated = null)
        {
            factories[Defs.Eff.WorldPosition].Create(new WorldPositionFactory.Param()
            {
                Position = position,
                RandomYOnPath = randomYOnPath,
                EffectName = effectName,
                EffectDir = effectDir,
                Id = id,
            }, context, (IEffect effect) =>
            {
                Add(effect);

                if (onEffectCreated != null)
                    onEffectCreated(effect);
            });
        }


        /// <summary>
        /// Two factories run in order. The cast factory fires the cast animation and starts the
        /// ability effect. The ability complex factory then loads its prefab, so that effect is
        /// added only when its load callback runs.
        /// </summary>
        public void StartCastEffect(IVisualUnit source, IVisualUnit target, App.Battle.Components.EffectStats stats, EventReporter reporter)
        {
            factories[Defs.Eff.Cast].Create(new CastAbilityEffectFactory.Param()
            {
                Source = source,
                Target = target,
                Stats = stats
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });

            factories[Defs.Eff.AbilityComplex].Create(new AbilityComplexEffectFactory.Param()
            {
                Source = source,
                Target = target,
                Stats = stats,
            }, context, (IEffect effect) =>
            {
                Add(effect);
            });
        }


        public void StartStatusEffect(IVisualUnit target, string effectName, string effectId, bool stopOnVisualDamage = true, Action<IEffect> onEffectCreated = null)
        {
            factories[Defs.Eff.Status].Create(new StatusEffectFactory.Param()
            {
                Target = target,
                EffectName = effectName,
                EffectId = effectId,
                StopOnVisualDamaged = stopOnVisualDamage
            }, context, (IEffect effect) =>
            {
                Add(effect);

                if (onEffectCreated != null)
                    onEffectCreated(effect);

            });
        }


        /// <summary>
        /// caster becomes the factory's Source, and sources and sourceCount become its Targets and
        /// TargetCount.
        /// </summary>
        public void StartUnitCastEffect(string effectName, IVisualUnit caster, IVisualUnit[] sources, int sourceCount, string effectId, Action<IEffect> onEffectCreated = null)
        {
            factories[Defs.Eff.UnitCast].Create(new UnitCastEffectFactory.Param()
            {
                Source = caster,
                Targets = sources,
                TargetCount = sourceCount,
                EffectName = effectName,
                EffectId = effectId
            }, context, (IEffect effect) =>
            {


                Add(effect);

                if (onEffectCreated != null)
                    onEffectCreated(effect);
            });
        }


        /// <summary>
        /// Uses the synchronous Create; a null result is ignored by Add.
        /// </summary>
        public void OnVisualAnimStateEnter(VisualEffectParam param)
        {
            Add(factories[Defs.Eff.AnimState].Create(param, context));
        }

        /// <summary>
        /// Only the first effect with this Id is removed and stopped. Nothing happens when no
        /// effect matches.
        /// </summary>
        public void OnVisualAnimStateExit(VisualEffectParam param)
        {
            var effect = GetEffect(param.Id);

            if (effect != null)
            {
                effects.Remove(effect);

                effect.Stop();
            }
        }

        public void OnAnimStartEffect(VisualEffectParam param)
        {
            Add(factories[Defs.Eff.AnimState].Create(param, context));
        }

        /// <summary>
        /// Works like the exit hook, but stops the effect before removing it.
        /// </summary>
        public void OnAnimEndEffect(VisualEffectParam param)
        {
            var effect = effects.Find(x =>
            {
                return x.Id == param.Id;
            });

            if (effect != null)
            {
                effect.Stop();
                effects.Remove(effect);
            }
        }

        /// <summary>
        /// The back reference is set and the effect is listed before Run. OnEffectStarted is raised
        /// only after Run returns.
        /// </summary>
        public void Add(IEffect effect)
        {
            if (effect == null) return;

            effect.EffectManager = this;

            effects.Add(effect);

            effect.Run();

            if (OnEffectStarted != null) OnEffectStarted(effect);
        }

        /// <summary>
        /// Stop is called even when the effect was not in the list.
        /// </summary>
        public void Cancel(IEffect effect)
        {
            effects.Remove(effect);

            effect.Stop();
        }

        /// <summary>
        /// Cancels the first effect with this Id. An unknown Id only logs a warning.
        /// </summary>
        public void Cancel(string id)
        {
            var effectIndex = effects.FindIndex((x) =>
            {
                return x.Id == id;
            });

            if (effectIndex == -1)
            {
                context.Log.Warning("EffectManager.Cancel() not effect with id " + id + " found");
                return;
            }

            Cancel(effects[effectIndex]);
        }

        private void OnEffectFinished(IEffect effect)
        {
            effects.Remove(effect);
        }
    }
}
