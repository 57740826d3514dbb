/*
 * Plays a list of sub-effects, each spawned from its prefab after its own time offset. Awake
 * creates a child FrameUpdater, and Run uses it to schedule each spawn. Every spawned instance is
 * added to the EffectManager and tracked until its OnDestroyAction fires, and the chainer counts
 * as running until that tracked list empties. Destroy cancels the tracked instances unless
 * KeepEffectsIndependent is set. AddNewSubEffect and RemoveEffectAt edit the list together with
 * the child anchor transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis.Eff
{
    public class EffectChainer : BaseEffect
    {
        /// <summary>
        /// Data for one scheduled spawn. Time is the delay passed to the scheduler, Transform is
        /// the anchor or fixed position, and Collider bounds a random position when RandPosition is
        /// set.
        /// </summary>
        [Serializable]
        public class SubEffect
        {
            public float Time;
            public float Scale;
            public bool RandPosition;
            public bool UseColor;
            public GameObject Prefab;
            public Transform Transform;
            public Color Color;

            public Collider2D Collider;
            public bool InsideTransform;

            public SubEffect()
            {
                Scale = 1;
                Color = Color.white;
                UseColor = false;
            }
        }

        /// <summary>
        /// When true, Destroy returns at once, so neither the sub-effects nor the chainer itself
        /// are torn down by that call.
        /// </summary>
        public bool KeepEffectsIndependent;
        public List<SubEffect> Effects;

        private List<BaseEffect> subEffectInstances;
        private Lib.IFrameUpdater scheduler;
        private bool beingDestroyed;


        protected override void Awake()
        {
            base.Awake();

            var sched = new GameObject("Scheduler").AddComponent<Lib.FrameUpdater>();

            sched.transform.SetParent(transform);

            scheduler = sched;
        }

        /// <summary>
        /// Each entry is captured in its own closure, so each spawn fires with that entry's data
        /// once its Time has passed.
        /// </summary>
        public override void Run()
        {
            for (var i = 0; i < Effects.Count; i++)
            {
                var effect = Effects[i];

                scheduler.Schedule(() =>
                {
                    if (beingDestroyed) return;

                    RunSubEffect(effect);
                }, effect.Time);
            }
        }
        /// <summary>
        /// A null list means no spawn has happened yet, which still counts as running. After the
        /// first spawn, the chainer runs while any spawned instance is still alive.
        /// </summary>
        public override bool IsRunning()
        {
            return subEffectInstances == null || subEffectInstances.Count > 0;
        }


        private void RunSubEffect(SubEffect effect)
        {
            if (effect == null) return;

            var effectInstance = BaseEffect.Create(Root.Instance.Res.Instantiate(effect.Prefab, true).GetComponent<BaseEffect>(),
                                                    GetPositionForEffect(effect), true, Context);
            var subEffect = effectInstance as BaseEffect;

            if (effect.InsideTransform)
            {
                subEffect.transform.SetParent(effect.Transform);

                subEffect.transform.localPosition = Vector3.zero;
                subEffect.transform.localScale = Vector3.one;
            }

            subEffect.Owner = Owner;

            EffectManager.Add(effectInstance);


            // scale
            var scale = subEffect.gameObject.transform.localScale;

            // Only x and y take the entry's Scale; z keeps whatever the instance had.
            scale.x = effect.Scale;
            scale.y = effect.Scale;

            subEffect.gameObject.transform.localScale =  scale;


            // color
            if (effect.UseColor)
                Lib.Vis.Utils.SetColor(subEffect.gameObject, effect.Color, true);


            if (subEffectInstances == null) subEffectInstances = new List<BaseEffect>();

            subEffectInstances.Add(subEffect);

            // The instance removes itself from the tracked list when it is destroyed, which is
            // what lets IsRunning become false.
            subEffect.OnDestroyAction += OnSubEffectDestroyed;


            if (Owner != null)
            {
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(Owner, subEffect.gameObject, null);
            }
        }

        private void OnSubEffectDestroyed(BaseEffect subEffect)
        {
            subEffectInstances.Remove(subEffect);
        }

        /// <summary>
        /// With RandPosition and a collider, the point is chosen at random inside the box or
        /// circle, shifted by the collider offset, scaled by this object's local scale and added to
        /// this object's position. For a box of size (2,1) with offset (0,0.5) and scale (2,2,1),
        /// the offset x falls in [-2,2] and y in [0,2]. Other collider types contribute only their
        /// offset. Without RandPosition, the entry Transform's position is used. With RandPosition
        /// but no collider, the zero vector is returned.
        /// </summary>
        private Vector3 GetPositionForEffect(SubEffect effectData)
        {
            var offset = Vector3.zero;

            if (effectData.RandPosition)
            {

                if (effectData.Collider != null)
                {

                    if (effectData.Collider.GetType() == typeof(BoxCollider2D))
                    {
                        var boxCollider = effectData.Collider as BoxCollider2D;
                        offset = new Vector3(UnityEngine.Random.Range(-boxCollider.size.x * 0.5f, boxCollider.size.x * 0.5f),
                                            UnityEngine.Random.Range(-boxCollider.size.y * 0.5f, boxCollider.size.y * 0.5f), 0);
                    }
                    else if (effectData.Collider.GetType() == typeof(CircleCollider2D))
                    {
                        offset = (Vector3) UnityEngine.Random.insideUnitCircle * (effectData.Collider as CircleCollider2D).radius;
                    }

                    offset += new Vector3(effectData.Collider.offset.x, effectData.Collider.offset.y, 0);


                    offset.x *= transform.localScale.x;
                    offset.y *= transform.localScale.y;
                    offset.z *= transform.localScale.z;

                    return transform.position + offset;
                }

            }
            else
            {
                offset = effectData.Transform.position;
            }

            return offset;
        }

        public void AddNewSubEffect()
        {
            var transformEffectObject = new GameObject("SubEffect");

            transformEffectObject.transform.SetParent(gameObject.transform);

            var effect = new SubEffect();

            effect.Transform = transformEffectObject.transform;

            transformEffectObject.transform.localPosition = Vector3.zero;

            Effects.Add(effect);
        }

        /// <summary>
        /// Destroys the entry's anchor object, if it has one, before dropping the entry. The index
        /// must be in range.
        /// </summary>
        public void RemoveEffectAt(int index)
        {
            if (Effects[index].Transform != null)
            {
                UnityEngine.Object.Destroy(Effects[index].Transform.gameObject);
            }

            Effects.RemoveAt(index);
        }



        public override void Destroy()
        {
            if (KeepEffectsIndependent) return;

            beingDestroyed = true;

            if (subEffectInstances != null)
            {
                // Cancelling walks a copy because each cancelled instance can fire
                // OnSubEffectDestroyed, which would shrink the tracked list while it is being
                // walked.
                var copy = new List<BaseEffect>(subEffectInstances);

                for (var i = 0; i < copy.Count; i++)
                {
                    EffectManager.Cancel(copy[i]);
                }
            }

            base.Destroy();
        }
    }
}
