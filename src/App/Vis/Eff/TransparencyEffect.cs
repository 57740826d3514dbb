/*
 * Fades the alpha of every sprite in a visual's CommonReset list between two multipliers over a
 * duration. The constructor records each sprite's alpha, and Run sets the starting alpha and the
 * time window. Update interpolates while the visual is active, and Stop writes the final alpha.
 */
using System;
using UnityEngine;
using App.Vis;
using App.Vis.Eff;

namespace App.Vis.Eff
{
    public class TransparencyEffect : IEffect
    {
        private float startTime;
        private float endTime;
        private Visual visual;
        private float initialValue;
        private float endValue;
        private float duration;
        private bool dontInterpolate;
        /// <summary>
        /// Filled by index at construction, so the sprite list must keep the same count for as long
        /// as this effect runs.
        /// </summary>
        private float[] origAlphas;

        public IEffectManager EffectManager { get; set; }
        public GameObject Owner { get; set; }

        public string Name
        {
            get { return "TransparencyEffect"; }
        }

        public string Id { get; set; }

        public TransparencyEffect(Visual visual, float initialValue, float endValue, float duration, bool dontInterpolate = false)
        {
            this.visual = visual;
            this.initialValue = initialValue;
            this.endValue = endValue;
            this.duration = duration;
            this.dontInterpolate = dontInterpolate;
            origAlphas = new float[visual.CommonReset.Sprites.Count];
            for (int i = 0; i < visual.CommonReset.Sprites.Count; ++i)
            {
                origAlphas[i] = visual.CommonReset.Sprites[i].color.a;
            }
        }

        public bool IsRunning()
        {
            // endTime is 0 until Run, so this returns false before Run is called.
            return endTime > Time.time;
        }

        public void Run()
        {
            endTime = Time.time + duration;
            startTime = Time.time;
            for (int i = 0; i < visual.CommonReset.Sprites.Count; ++i)
            {
                Color col = visual.CommonReset.Sprites[i].color;
                // Sets each sprite to initialValue times its recorded alpha. For example,
                // initialValue 1 and an original alpha of 0.8 give 0.8.
                visual.CommonReset.Sprites[i].color = new Color(col.r, col.g, col.b, initialValue * origAlphas[i]);
            }
        }

        public bool Stop()
        {
            // While a fade to zero is still in progress, Stop refuses and returns false, so the
            // fade-out runs to its end.
            if (endValue == 0 && Time.time < endTime)
            {
                return false;
            }
            for (int i = 0; i < visual.CommonReset.Sprites.Count; ++i)
            {
                Color col = visual.CommonReset.Sprites[i].color;
                if (visual.IsActive)
                {
                    // Alpha is written only while the visual is active; when it is inactive the
                    // sprites keep their current alpha, but Stop still returns true.
                    visual.CommonReset.Sprites[i].color = new Color(col.r, col.g, col.b, endValue * origAlphas[i]);
                }
            }
            return true;
        }

        public void Update()
        {
            // With dontInterpolate set, the alpha stays at its Run value until Stop.
            if (visual.IsActive && !dontInterpolate)
            {
                // The ratio is elapsed time over duration, capped at 1. With duration 2, one
                // second after Run gives 0.5.
                SetAlpha(Math.Min((Time.time - startTime) / duration, 1f));
            }
        }

        public void SetAlpha(float ratio)
        {
            for (int i = 0; i < visual.CommonReset.Sprites.Count; ++i)
            {
                // Interpolates from initialValue to endValue times the recorded alpha. With 1, 0
                // and a ratio of 0.5, the result is 0.5.
                visual.CommonReset.Sprites[i].color = new Color(visual.CommonReset.Sprites[i].color.r, visual.CommonReset.Sprites[i].color.g, visual.CommonReset.Sprites[i].color.b, Mathf.Lerp(initialValue, endValue * origAlphas[i], ratio));
            }
        }

        public GameObject Go()
        {
            // This effect has no GameObject of its own.
            return null;
        }
    }
}
