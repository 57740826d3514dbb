/*
 * Fades a colour tint onto the owner's visual. Run caches the owner's colour filter addon and the
 * start time, then Update raises the tint linearly from zero to the full Color over Duration
 * seconds. Stop clears the tint after the base cleanup. Run must be called before Update or Stop,
 * because both use the addon that Run looks up.
 */
using App.Vis.Addons;
using UnityEngine;

namespace App.Vis.Eff
{
    public class AdditiveColorEffect : BaseEffect
    {
        public Vector3 Color;
        public float Duration;

        private float startTime;
        /// <summary>
        /// Normalised progress of the ramp. A value of -1 means no ramp is in progress, so Update
        /// does nothing until Run sets it to 0.
        /// </summary>
        private float t = -1;
        private Visual visual;
        ColorFilterAddon colorFilter;
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Always reports running, so the effect only ends through an explicit Stop.
        /// </summary>
        public override bool IsRunning()
        {
            return true;
        }

        public override bool Stop()
        {
            base.Stop();

            // A zero vector removes the additive tint from the owner's visual.
            colorFilter.Recolor(new Vector3(0, 0, 0));

            return true;
        }
        public override void Run()
        {
            visual = Owner.GetComponent<Visual>();
            colorFilter = visual.GetAddon<ColorFilterAddon>();
            startTime = Time.time;
            t = 0;
        }

        public override void Update()
        {
            if (t >= 0)
            {
                // Example: with Duration 2 and 1 second elapsed, t is 0.5 and the filter gets half
                // of Color. At 2 seconds or later, t clamps to 1.
                t = (Time.time - startTime) / Duration;
                t = Mathf.Min(1.0f, t);

                colorFilter.Recolor(Color * t);
                // Once full colour is reached the ramp stops, but the tint stays at Color until
                // Stop resets it.
                if (t == 1)
                {
                    t = -1;
                }
            }
        }
    }
}
