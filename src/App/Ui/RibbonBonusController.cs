/*
 * Shows a bonus label and, for a positive Unix timestamp, a countdown to it. The countdown
 * refreshes on the UI manager's timer tick. When time runs out, onEnd is called once and further
 * refreshes stop.
 */
using TMPro;
using UnityEngine;
using Lib.Ui;
using System;

namespace App.Ui
{
    public class RibbonBonusController : MonoBehaviour
    {
        [SerializeField] 
        private TextMeshProUGUI lblBonus;

        [SerializeField] 
        private TextMeshProUGUI lblTime;

        [SerializeField] 
        private GameObject pnlTime;

        private long timeStamp;
        /// <summary>
        /// Cleared once the countdown ends, which stops the label updates and keeps onDiscountEnd
        /// from firing twice.
        /// </summary>
        private bool canRefresh;
        private Action onDiscountEnd;

        private void Awake()
        {
            canRefresh = true;
            Root.Instance.UiManager.OnTimerTick += OnTimeTick;
        }

        public void Init(string bonus, long time = 0L, Action onEnd = null)
        {
            timeStamp = time;
            onDiscountEnd = onEnd;
            lblBonus.text = bonus;

            if (pnlTime != null)
            {
                // The time panel is shown only for a positive timestamp; 0 means no countdown.
                pnlTime.SetActive(timeStamp > 0L);
            }

            // Calling the tick here fills the label at once instead of on the next tick.
            OnTimeTick();
        }
        
        private void OnTimeTick()
        {
            // Ticks are ignored while the object is inactive in the hierarchy. For example, a
            // timestamp of 1000 at time 940 shows 60 seconds remaining.
            if (gameObject.activeInHierarchy && timeStamp > 0L && lblTime != null && canRefresh)
            {
                long timeRemaining = timeStamp - TimeUtils.UnixTimeNow();
                string timeStr = TimeUtils.FormatTime(timeRemaining, TimeUtils.TimeMode.CLASSIC);
                lblTime.text = timeStr;

                if (timeRemaining <= 0L)
                {
                    canRefresh = false;
                    if (onDiscountEnd != null)
                    {
                        onDiscountEnd();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                Root.Instance.UiManager.OnTimerTick -= OnTimeTick;
            }
        }
    }
}
