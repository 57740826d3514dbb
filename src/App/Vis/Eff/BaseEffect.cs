/*
 * Base for battle effects. Create places and orients an instance and can tint it. Run plays its
 * sound after a delay, corrects mirrored scale and sorting, and links the animation-event
 * callbacks to the context's effect handlers. Stop unlinks those handlers and calls Destroy, which
 * either resets the object and parks it in the pool container or destroys it outright. Animation
 * events on the object become VisualEffectParam records passed to AnimStartEffect and
 * AnimEndEffect, so they reach the context only between Run and Stop, and only when a Context is
 * set.
 */
using App.Battle.Components;
using Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis.Eff
{
    /// <summary>
    /// プロジェクト内で定義される基本のエフェクトクラス。このクラスを継承して各種エフェクトが作成される。
    /// </summary>
    public class BaseEffect : MonoBehaviourGod, IEffect, IEffectHandler, Lib.Res.IPoolable
    {
        /// <summary>
        /// エフェクトの主体となるGameObject.
        /// </summary>
        public GameObject Owner { get; set; }
        public CombatSide Side { get; private set; }
        /// <summary>
        /// Called first in Destroy with this effect, before the reset or destruction, so a listener
        /// can still read its state.
        /// </summary>
        public Action<BaseEffect> OnDestroyAction = null;

        // 全てのBaseEffect継承クラスで有効となるエフェクト機能
        public AudioClip Sfx;
        public System.Collections.Generic.List<AudioClip> RandomSfxList;
        public float SfxDelay;
        public bool WorldSpace;
        public bool UseEnvColor;
        public bool Looped;

        public bool IgnoreNegativeSortingOrder;
        public bool IgnoreFlip;
        public bool FrontLayer;

        /// <summary>
        /// Snapshot of the sprite state taken in Awake. Reset restores it so that a pooled instance
        /// starts clean.
        /// </summary>
        CommonSpriteData commonReset;

        /// <summary>
        /// エフェクトの自走に使用する事前配置ポイント。（タル詰め用）
        /// </summary>
        public List<Transform> Pois;

        //IEffectHandler
        public Action<VisualEffectParam> AnimStartEffect;
        public Action<VisualEffectParam> AnimEndEffect;
        public Context Context { get; set; }
        public String Name { get { return gameObject.name; } }

        public virtual void SetPositionX(float x)
        {
            var p = transform.position;
            p.x = x;
            transform.position = p;
        }


        public IEffectManager EffectManager { get; set; }

        public override void Init(object data)
        {
        }

        Transform containerTransform;
        bool freeInPool = false;
        bool usingPoolSystem = false;

        public Transform ContainerTransform
        {
            get { return containerTransform; }
            set { containerTransform = value; }
        }

        public bool UsingPoolSystem
        {
            get { return usingPoolSystem; }
            set { usingPoolSystem = value; }
        }

        public bool FreeInPool
        {
            get
            {
                return freeInPool;
            }
            // True deactivates the object and parents it under ContainerTransform. False activates
            // it and detaches it to the scene root.
            set
            {
                freeInPool = value;
                gameObject.SetActive(!freeInPool);
                transform.SetParent(freeInPool ? ContainerTransform : null);
            }
        }

        String id;

        public String Id { get; set; }

        public float PositionX { get { return transform.position.x; } }

        protected override void Awake()
        {
            base.Awake();

            commonReset = new CommonSpriteData();
            commonReset.Init(gameObject);
        }

        /// <summary>
        /// Sets up an existing instance and returns it as an IEffect. An orientation of true
        /// negates the x scale, so a localScale.x of 1 becomes -1, and a second call on the same
        /// object flips it back. The ground tint from the battle environment is applied only when
        /// there is a context and UseEnvColor is set.
        /// </summary>
        public static IEffect Create(BaseEffect effect, Vector3 position, bool orientation, Context context)
        {
            effect.Context = context;
            effect.transform.position = position;
            var scale = effect.transform.localScale;
            scale.x *= orientation ? -1 : 1;
            effect.transform.localScale = scale;

            if (context != null && effect.UseEnvColor)
            {
                effect.SetColor(context.BattleEnv.GroundTouchColor);
            }

            return effect;
        }

        public GameObject Go()
        {
            return gameObject;
        }

        public virtual bool IsRunning()
        {
            return true;
        }

        public virtual void Run()
        {
            // Invoke calls PlaySfx by its name after SfxDelay seconds, so renaming PlaySfx breaks
            // this call without any compile error.
            Invoke("PlaySfx", SfxDelay);

            // Cancels a mirrored world scale. For example, a parent scale of -1 with a local scale
            // of 1 becomes local -1, giving a world scale of +1.
            if (IgnoreFlip)
            {
                var scale = transform.localScale;
                scale.x *= transform.lossyScale.x < 0 ? -1 : 1;
                transform.localScale = scale;
            }

            // If the effect is still mirrored, each child particle system whose parent is named
            // "Particles" has that parent turned 180 degrees about z. Inactive children are
            // included in this search.
            if (transform.lossyScale.x < 0) // trail flip fix
            {
                var parts = GetComponentsInChildren<ParticleSystem>(true);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i].transform.parent.name == "Particles")
                    {
                        parts[i].transform.parent.localEulerAngles = new Vector3(0, 0, 180);
                    }
                }
            }

            // Sets sorting to half a unit interval above BattleFactory.MAX_SORTING_ORDER, so the
            // effect draws over the units' order range.
            if (FrontLayer)
                Lib.Vis.Utils.SetSortingOrder(BattleFactory.MAX_SORTING_ORDER + BattleFactory.UNIT_SORTING_ORDER_INTERVAL / 2, gameObject);

            // Handlers are added here and removed in Stop. Calling Run twice without a Stop
            // subscribes them twice, so each animation event would then invoke them twice.
            if (Context != null)
            { 
                AnimStartEffect += Context.Effects.OnAnimStartEffect;
                AnimEndEffect += Context.Effects.OnAnimEndEffect;
            }
        }

        public virtual bool Stop()
        {
            if (Context != null)
            { 
                AnimStartEffect -= Context.Effects.OnAnimStartEffect;
                AnimEndEffect -= Context.Effects.OnAnimEndEffect;
            }

	        // Stop ends in Destroy, so the instance must not be used again unless the pool hands
	        // it out anew.
	        Destroy();
            return true;
        }

        public virtual void Update()
        {
        }

        public virtual void Reset()
        {
            commonReset.Reset();
        }

        public virtual void Destroy()
        {
            if (OnDestroyAction != null)
            {
                OnDestroyAction(this);
            }

            // A pooled effect is reset and parked in the container instead of being destroyed, so
            // the same object can be reused.
            if (UsingPoolSystem)
            {
                Reset();
                FreeInPool = true;
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Finds a preplaced point by exact name and skips null or destroyed entries. It returns
        /// null when nothing matches, and first creates an empty list if Pois was never assigned.
        /// </summary>
        public Transform Poi(String name)
        { 
            if (Pois == null)
            { 
                Pois = new List<Transform>();
            }

            return Pois.Find(x => { return x != null && x.name == name; });
        }

        /// <summary>
        /// Builds the parameter record for an effect attached to this object and sends it to
        /// AnimStartEffect. Nothing happens when no handler is wired.
        /// </summary>
        private void StartEffectOnVisual(string id, UnityEngine.GameObject effectPrefab, string container, int worldSpace, float scale, UnityEngine.Color color, object customData = null)
        {
            if (AnimStartEffect == null)
            {
                return;
            }

            VisualEffectParam param = new VisualEffectParam();
            param.Id = id;
            param.EffectPrefab = effectPrefab;
            param.Pivot = container;
            param.PivotTr = Poi(container);
            // A non-player side gets a negative scale, so a scale of 1.5 becomes -1.5.
            param.Scale = scale * (Side == CombatSide.Player ? 1 : -1);
            param.Visual = gameObject;
            param.WorldSpace = worldSpace;
            param.Color = color;
            param.CustomData = customData;

            // When a named point is found, Pivot is emptied so that only PivotTr carries the
            // attach point.
            if (param.PivotTr != null)
            {
                param.Pivot = String.Empty;
            }

            AnimStartEffect(param);
        }

        /// <summary>
        /// The prefab comes from the event's object parameter, the pivot name from its string, and
        /// the world-space flag from its int. The clip name becomes the Id, so the end event on the
        /// same clip produces the same Id.
        /// </summary>
        public void OnStartEffectEvent(AnimationEvent animEvent)
        {
            if (AnimStartEffect != null)
            {
                AnimStartEffect(new VisualEffectParam
                {
                    Visual = gameObject,
                    EffectPrefab = animEvent.objectReferenceParameter as GameObject,
                    Pivot = animEvent.stringParameter,
                    Id = animEvent.animatorClipInfo.clip.name,
                    WorldSpace = animEvent.intParameter,
                });
            }
        }

        public void OnEndEffectEvent(AnimationEvent animEvent)
        {
            if (AnimEndEffect != null)
            {
                AnimEndEffect(new VisualEffectParam
                {
                    Visual = gameObject,
                    EffectPrefab = animEvent.objectReferenceParameter as GameObject,
                    Pivot = animEvent.stringParameter,
                    Id = animEvent.animatorClipInfo.clip.name,
                    WorldSpace = animEvent.intParameter,
                });
            }
        }

        /// <summary>
        /// The trail Id joins the prefab name, this object's instance ID and the pivot name. For
        /// example, prefab "Spark" on instance 1234 at pivot "hand" gives
        /// "TrailEffectSpark1234hand". OnTrailEffectEnd builds the same string so it can end that
        /// trail. A float parameter of 0 means a scale of 1.
        /// </summary>
        public void OnTrailEffectStart(AnimationEvent animEvent)
        {
	        if (AnimStartEffect != null)
	        {            
		        GameObject effectPrefab = animEvent.objectReferenceParameter as GameObject;
		        StartEffectOnVisual("TrailEffect" + effectPrefab.name + gameObject.GetInstanceID() + animEvent.stringParameter, effectPrefab, animEvent.stringParameter, 0, animEvent.floatParameter == 0 ? 1 : animEvent.floatParameter, Color.white);
            }
        }

        public void OnTrailEffectEnd(AnimationEvent animEvent)
        {
	        if (AnimEndEffect != null)
	        {
		        GameObject effectPrefab = animEvent.objectReferenceParameter as GameObject;
		        AnimEndEffect(new VisualEffectParam() { Id = "TrailEffect" + effectPrefab.name + gameObject.GetInstanceID() + animEvent.stringParameter });
            }
        }

        /// <summary>
        /// Plays the fixed clip and also, when the list is non-empty, one random clip from it, so
        /// both can sound together.
        /// </summary>
        public void PlaySfx()
        {
            if (Sfx != null)
            {
                Root.Instance.Sound.PlaySfx(Sfx);
            }

            if (RandomSfxList != null && RandomSfxList.Count > 0)
            {
                Root.Instance.Sound.PlaySfx(RandomSfxList.Random());
            }
        }
    }
}
