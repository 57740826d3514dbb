/*
 * Gates effects per category through pluggable limiters registered under a category name. A
 * category with no limiter is never restricted.
 */
using System.Collections.Generic;

namespace App.Vis.Eff
{
    public class EffectLimiter
    {
        public Dictionary<string, ICustomEffectLimiter> customLimiters;


        public EffectLimiter()
        {
            customLimiters = new Dictionary<string, ICustomEffectLimiter>();
        }

        /// <summary>
        /// Only one limiter is allowed per category. A second registration logs an error and the
        /// first limiter stays in place.
        /// </summary>
        public void RegisterCustomLimiter(string category, ICustomEffectLimiter limiter)
        {
            if (customLimiters.ContainsKey(category))
            {
                Dbg.Log.Error("EffectLimiter.RegisterCustomLimiter() limiter for category " + category + " already registered");
                return;
            }

            customLimiters.Add(category, limiter);
        }

        /// <summary>
        /// Removing an unknown category only logs an error.
        /// </summary>
        public void UnRegisterCustomLimiter(string category)
        {
            var result = customLimiters.Remove(category);

            if (!result)
            {
                Dbg.Log.Error("EffectLimiter.RegisterCustomLimiter() limiter for category " + category + " not found");
            }
        }

        /// <summary>
        /// A missing category logs a warning and yields null.
        /// </summary>
        private ICustomEffectLimiter GetLimiter(string category)
        {
            ICustomEffectLimiter lim = null;

            customLimiters.TryGetValue(category, out lim);

            if (lim == null)
                Dbg.Log.Warning("EffectLimiter.GetLimiter() limiter for category " + category + " not found");

            return lim;
        }

        /// <summary>
        /// Returns true when no limiter is registered for the category. Otherwise the limiter
        /// decides from the effect name and context.
        /// </summary>
        public bool CanStartEffect(string category, string effectName, object context)
        {
            var limiter = GetLimiter(category);

            return limiter == null ? true : limiter.CanStart(effectName, context);
        }

        /// <summary>
        /// Recording is skipped for a category without a limiter.
        /// </summary>
        public void MarkStartedEffect(string category, string effectName, object context)
        {
            var limiter = GetLimiter(category);

            if (limiter != null)
                limiter.MarkStartedEffect(effectName, context);
        }
    }
}
