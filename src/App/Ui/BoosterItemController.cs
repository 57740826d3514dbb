/*
 * Drives one booster row. Init stores the timed effect and starts loading its icon asynchronously.
 * The owner then calls RefreshBoosterCountdown repeatedly to update the label and to raise
 * OnCountdownFinished once the effect has run out.
 */
using App.Usr.Data;
using Lib.Ui;
using System;
using UnityEngine;

namespace App.Ui
{
    public class BoosterItemController : Controller
    {
        public Action<BoosterItemController> OnCountdownFinished;

        private BoosterItemView view;

        public TimedUserEffect BoosterEffect { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<BoosterItemView>();
        }

        public void Init(TimedUserEffect booster)
        {
            BoosterEffect = booster;

            // The icon path is the effect type appended to the icons folder. The sprite arrives
            // later through the callback, so Awake must already have set view.
            string effectSpriteKey = "Sprites/Icons/" + BoosterEffect.EffectType;
            StartCoroutine(Root.Instance.AsyncFactory.LoadSprite(
                effectSpriteKey, (spr) =>
                {
                    view.Init(spr);
                }
            ));
        }

        /// <summary>
        /// BoostersController calls this only for an effect of the same type, so the icon is kept
        /// and only the stored effect, and with it the countdown, changes.
        /// </summary>
        public void Refresh(TimedUserEffect booster)
        {
            BoosterEffect = booster;
        }

        public void RefreshBoosterCountdown()
        {
            var totalLifetime = (BoosterEffect.LastsUntil - BoosterEffect.StartedAt).TotalSeconds;
            var timeElapsed = System.DateTime.Now - BoosterEffect.StartedAt;
            // Remaining whole seconds, truncated toward zero. With a lifetime of 1800 s and 1799.5
            // s elapsed this is 0, so the finished callback fires. It fires again on every refresh
            // until the item is removed.
            var remainingLifetime = (long)(totalLifetime - timeElapsed.TotalSeconds);
            view.SetBoosterCountdown(TimeUtils.GetTimeLeft(remainingLifetime, TimeUtils.TimeMode.CLASSIC));

            if (remainingLifetime <= 0 && OnCountdownFinished != null)
                OnCountdownFinished.Invoke(this);
        }
    }
}
