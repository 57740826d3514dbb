/*
 * Countdown label driven by the UI manager's shared OnTimerTick event. Init stores a start and a
 * total in milliseconds, subscribes Refresh and draws once; each tick then redraws the remaining
 * time. SetStartEndTime adjusts the times without resubscribing.
 */
using System;
using TMPro;
using UnityEngine;

namespace App.Ui
{
    public class OpenTimer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI textField;

        private long startTimeMs;
        private long totalTimeMs;
        private Action onFinished;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);

            if (!active)
            {
                // Only hiding unsubscribes; showing again needs another Init to resume ticking.
                Root.Instance.UiManager.OnTimerTick -= Refresh;
            }
        }

        public void Init(long startTimeMs, long totalTime, Action onFinishAction = null)
        {
            SetStartEndTime(startTimeMs, totalTime);
            onFinished = onFinishAction;

            // Removing before adding keeps repeated Init calls to one subscription.
            Root.Instance.UiManager.OnTimerTick -= Refresh;
            Root.Instance.UiManager.OnTimerTick += Refresh;
            Refresh();
        }

        public void SetStartEndTime(long startTimeMs, long totalTime)
        {
            this.startTimeMs = startTimeMs;
            this.totalTimeMs = totalTime;
        }

        private void Refresh()
        {
            var secondsRemaining = GetSecondsRemaining();

            // More than an hour left uses the hour-minute format, otherwise minute-second, so 4000
            // s and 3600 s format differently.
            if (secondsRemaining > 3600)
            {
                textField.text = CRArenaUtils.SecToHMFormat(secondsRemaining);
            }
            else
            {
                textField.text = CRArenaUtils.SecToMSFormat(secondsRemaining);
            }

            // onFinished fires on every tick while the remaining time is zero or below, not just
            // once.
            if (secondsRemaining <= 0 && onFinished != null)
            {
                onFinished();
            }
        }

        private double GetSecondsRemaining()
        {
            var currentTime = TimeUtils.UnixTimeNowMilliseconds() - startTimeMs;
            var remainingTime = TimeSpan.FromMilliseconds(totalTimeMs - currentTime);

            return remainingTime.TotalSeconds;
        }

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                Root.Instance.UiManager.OnTimerTick -= Refresh;
            }
        }
    }
}
