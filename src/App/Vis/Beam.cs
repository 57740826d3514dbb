/*
 * Draws a beam from a moving source toward a target x position. Init records the source and
 * target, turns the child objects on and collapses the beam line to zero length. Each Update then
 * grows the line over the warm-up time, keeps the beam at the source and moves the hit effect to
 * the target x. When Duration has passed, Update calls OnTimeLeft once and deactivates the beam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Vis.Eff;
using App.Battle.Components;
using Core;

namespace App.Vis
{
    public class Beam : MonoBehaviourGod
    {
        /// <summary>
        /// Called at most once per firing and then cleared, so a callback must be assigned again
        /// before each firing.
        /// </summary>
        public Action OnTimeLeft;
        public float WarmUpTime;
        public float Duration;
        public bool ShowAttackAnimFX;

        public Transform BeamLine;
        public Transform HitEffectTransform;
        public Transform AttackEffectTransform;
        private Transform SourceTransform;
        private Visual Target;
        private float TargetPos;
        /// <summary>
        /// Holds the hit effect's x scale from the first Init, so mirroring on later Inits starts
        /// from the original sign instead of flipping a value that is already flipped.
        /// </summary>
        private float? hitEffectScaleX;

        float startTime;

        List<Transform> children;

        public bool firing;

        /// <summary>
        /// Puts both effects back at their local origin and stops Update's work, but does not
        /// deactivate the beam object or the attack effect.
        /// </summary>
        public void Reset()
        {
            HitEffectTransform.gameObject.SetActive(false);
            HitEffectTransform.localPosition = Vector3.zero;
            AttackEffectTransform.localPosition = Vector3.zero;
            firing = false;
        }

        public void Init(Transform sourceTransform, Visual target, float targetPos)
        {
            SourceTransform = sourceTransform;
            Target = target;
            TargetPos = targetPos;
            // Reference time for both the warm-up ratio and the Duration check in Update.
            startTime = Time.time;

            children = new List<Transform>(transform.childCount);
            for (int i = 0; i < transform.childCount; ++i)
            {
                children.Add(transform.GetChild(i));
            }
            children.ForEach(x => x.gameObject.SetActive(true));
            firing = true;

            // The line starts at zero length so that Update can stretch it from nothing as
            // visibility rises.
            Vector3 scale = BeamLine.localScale;
            scale.x = 0;
            BeamLine.localScale = scale;
            HitEffectTransform.localPosition = Vector3.zero;
            AttackEffectTransform.localPosition = Vector3.zero;
            AttackEffectTransform.gameObject.SetActive(false);
            HitEffectTransform.gameObject.SetActive(false);

            // The hit effect is mirrored for player targets relative to its original scale.
            if (hitEffectScaleX == null)
            {
                hitEffectScaleX = HitEffectTransform.localScale.x;
            }
            Vector3 s = HitEffectTransform.localScale;
            s.x = target.Side == CombatSide.Player ? -hitEffectScaleX.Value : hitEffectScaleX.Value;
            HitEffectTransform.localScale = s;
        }

        void Update()
        {
            if (!firing)
            {
                return;
            }
            // If the source is gone, the children are hidden but firing stays true, so every later
            // Update returns here.
            if (SourceTransform == null)
            {
                children.ForEach(x => x.gameObject.SetActive(false));
                return;
            }

            // Rises from 0 to 1 over WarmUpTime and is then capped. For example, with WarmUpTime
            // 0.5, a time 0.25 s after Init gives 0.5.
            float visibility = Mathf.Min((Time.time - startTime) / WarmUpTime, 1f);

            if (visibility > 0.01f)
            {
                AttackEffectTransform.gameObject.SetActive(true);
                AttackEffectTransform.localPosition = Vector3.zero;
            }

            float pos = TargetPos;
            // The live Target position is used when a target exists; otherwise the fixed TargetPos
            // given to Init is used.
            if (Target != null)
            {
                pos = Target.Position;
            }
            Vector3 scale = BeamLine.localScale;
            // Length is the horizontal distance times visibility. For example, source x 2, target
            // x 8 and visibility 0.5 give an x scale of 3.
            scale.x = Mathf.Abs(pos - SourceTransform.position.x) * visibility;
            BeamLine.localScale = scale;

            // The two-argument constructor sets z to 0, so the beam follows the source in x and y
            // only.
            Vector3 position = new Vector3(SourceTransform.position.x, SourceTransform.position.y);
            transform.position = position;

            if (Time.time - startTime > Duration)
            {
                if (OnTimeLeft != null)
                {
                    OnTimeLeft.Invoke();
                    OnTimeLeft = null;
                }
                gameObject.SetActive(false);
                HitEffectTransform.gameObject.SetActive(false);
                firing = false;
            }
            else
            {
                // The hit effect appears only once warm-up is complete, and from then on it is
                // moved to the target x on every frame.
                if (!HitEffectTransform.gameObject.activeSelf && visibility >= 1f)
                {
                    HitEffectTransform.gameObject.SetActive(true);
                }
                Vector3 pos2 = HitEffectTransform.transform.position;
                pos2.x = pos;
                HitEffectTransform.transform.position = pos2;
            }
        }
    }
}
