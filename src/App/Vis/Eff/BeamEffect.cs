/*
 * Runs a timed beam sequence. Run starts a coroutine that picks a position and a side, then
 * schedules the target, fade, sound, beam and shake pieces by method name, each with its own
 * delay. Each piece is created as a separate effect and added to the battle visuals' effect list.
 * IsRunning stays true for three seconds from the start of the coroutine. Stop calls Destroy on
 * this object only.
 */
using App.Battle.Components;
using System;
using System.Collections;
using UnityEngine;

namespace App.Vis.Eff
{
    public class BeamEffect : ComplexEffect
    {
        public float EffectPositionOffset = 0;
        public int EffectSortingOrder = 0;
        [SerializeField]
        private GameObject fadeEffect;
        [SerializeField]
        private float fadeEffectDelay;
        [SerializeField]
        private GameObject targetPrefab;
        [SerializeField]
        private float targetEffectDelay;
        [SerializeField]
        private GameObject beamPrefab;
        [SerializeField]
        private float beamEffectDelay;
        [SerializeField]
        private GameObject shakeEffectPrefab;
        [SerializeField]
        private float shakeEffectDelay;
        [SerializeField]
        private AudioClip sfx;
        [SerializeField]
        private float sfxEffectDelay;
        /// <summary>
        /// Position and side are computed once per run in RunCoroutine, before any of the scheduled
        /// starters can read them.
        /// </summary>
        private bool isRunning;
        private CombatSide side;
        private Vector3 position;

        public override bool IsRunning() { return isRunning; }

        public override void Run()
        {
            StartCoroutine(RunCoroutine());
        }

        /// <summary>
        /// Neither Run nor Stop calls the base version, so no context handlers are added or
        /// removed. Destroy still runs OnDestroyAction and applies the pooling rule.
        /// </summary>
        public override bool Stop()
        {
            Destroy();
            return true;
        }

        private void StartTargetEffect()
        {
            if (targetPrefab != null)
            {
                // Placed at the computed position and mirrored for the player side, the same
                // orientation used for the beam.
                var effect = BaseEffect.Create(Context.ResourceManager.Instantiate(targetPrefab, true).GetComponent<BaseEffect>(), position, side == CombatSide.Player, Context);
                Context.BattleVis.Effects.Add(effect);
            }
        }
        private void StartFadeOutEffect()
        {
            if (fadeEffect != null)
            {
                var effect = Context.ResourceManager.Instantiate(fadeEffect, true).GetComponent<BaseEffect>();
                // The fade's offset is 100 below the beam's EffectSortingOrder, so an order of 0
                // gives -100. The cast that follows requires the fade prefab to carry a
                // FadeEffect.
                Lib.Vis.Utils.SetSortingOrderOffset(EffectSortingOrder - 100, effect.gameObject);
                Context.BattleVis.Effects.Add(effect);
                (effect as Eff.FadeEffect).FadeInAfter = 2;
            }
        }
        private void StartSfxEffect()
        {
            if (sfx != null)
            {
                Context.BattleVis.SoundHandler.PlayClip(sfx, false);
            }
        }
        private void StartBeamEffect()
        {
            var prefabEffect = Context.ResourceManager.Instantiate(beamPrefab, true).GetComponent<BaseEffect>();
            var effect = BaseEffect.Create(prefabEffect, position, side == CombatSide.Player, Context);
            Context.BattleVis.Effects.Add(effect);
            // The sorting offset is applied to the same object that Create returned and
            // registered.
            Lib.Vis.Utils.SetSortingOrderOffset(EffectSortingOrder, prefabEffect.gameObject);
        }
        private void StartShakeEffect()
        {
            if (shakeEffectPrefab)
            {
                var effect = Context.ResourceManager.Instantiate(shakeEffectPrefab, true).GetComponent<BaseEffect>();
                Context.BattleVis.Effects.Add(effect);
            }
        }

        private IEnumerator RunCoroutine()
        {
            isRunning = true;

            // The beam root sits at the world origin, while the pieces get explicit positions.
            gameObject.transform.position = new Vector3(0, 0, 0);

            // Picks a random height within the path band: PathY + shift/2 - r*shift, with r in
            // [0,1]. PathY 2 and shift 1 give heights from 1.5 to 2.5.
            float battleY = Context.BattleEnv.PathY + Context.BattleEnv.YRandomShift * 0.5f - UnityEngine.Random.Range(0.0f, 1.0f) * Context.BattleEnv.YRandomShift;

            Visual visualSource = null;
            // Without a parameter, the beam is at x 0 on the player side. Otherwise x is the
            // target position shifted by EffectPositionOffset toward the source's facing. For
            // example, target 5 and offset 1 give 6 for a player source and 4 otherwise. The
            // source must be a Visual.
            if (param == null)
            {
                position = new Vector3(0, battleY, 0);
                side = CombatSide.Player;
            }
            else
            {
                visualSource = param.Source as Visual;
                position = new Vector3(param.Target.Position + EffectPositionOffset * (visualSource.Side == CombatSide.Player ? 1 : -1), battleY, 0);
                side = visualSource.Side;
            }

            Invoke("StartTargetEffect", targetEffectDelay);
            Invoke("StartFadeOutEffect", fadeEffectDelay);
            Invoke("StartSfxEffect", sfxEffectDelay);
            Invoke("StartBeamEffect", beamEffectDelay);
            Invoke("StartShakeEffect", shakeEffectDelay);

            // A fixed three-second run, independent of the scheduled delays.
            yield return new WaitForSeconds(3.0f);
            isRunning = false;
        }
    }
}
