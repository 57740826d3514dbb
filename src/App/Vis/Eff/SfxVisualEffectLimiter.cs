/*
 * Limits effects so that a new one may start only when more than five seconds have passed since
 * the last started effect and the parameter's Visual is a unit.
 */
using System;
using UnityEngine;
using App.Vis.Eff;

namespace App.Vis.Eff
{
    public class SfxVisualEffectLimiter : ICustomEffectLimiter
    {
        public class Params
        {
            public Visual Visual;
        }
        private const float MinEffectDelay = 5.0f;
        private float LastEffectTime;

        public bool CanStart(string effectName, object param)
        {
            // The time check is shared by all effect names. Because LastEffectTime starts at 0,
            // nothing passes during the first five seconds of Time.time.
            return Time.time - LastEffectTime > MinEffectDelay && (param as Params).Visual.Type == Visual.VisType.Unit;
        }

        public void MarkStartedEffect(string effectName, object context)
        {
            LastEffectTime = Time.time;
        }
    }
}
