/*
 * Drains one star's fill over a fixed time after a waiting period, driven by the battle
 * scheduler's elapsed-time events rather than by Unity frames. Init converts seconds to
 * milliseconds, records the battle time at that moment and subscribes. ElapsedTimeChanged starts
 * the countdown once the wait has passed and updates the view. When the time is used up it
 * unsubscribes and plays the disappear animation. Stop only unsubscribes.
 */
using System;
using UnityEngine;
using App.Battle;
using App.Vis;

namespace App.Ui
{
    public class StarTimerController : MonoBehaviour
    {
        private StarTimerView view;
        private int time;
        private int waitTime;

        private int initTime;
        private int startCountingDownTime;

        bool countingDown;
        private bool disapearedFlag;

        private BattleSessionScheduler scheduler;

        void Awake()
        {
            view = GetComponent<StarTimerView>();
        }

        public void Init(float waitTime, float time, BattleSessionScheduler scheduler)
        {
            this.time = (int)(time * 1000f);
            this.waitTime = (int)(waitTime * 1000f);
            this.scheduler = scheduler;

            initTime = scheduler.BattleElapsedTime();

            this.scheduler.ElapsedTimeChanged += ElapsedTimeChanged;
        }

        void ElapsedTimeChanged(int currentElapsedTime)
        {
            if (!countingDown && currentElapsedTime - initTime > waitTime)
            {
                // This equals initTime + waitTime, so the countdown is measured from the exact end
                // of the wait, not from the tick that noticed it. With initTime 2000, waitTime
                // 3000 and a tick at 5400, counting starts at 5000 and td is already 400.
                startCountingDownTime = currentElapsedTime - (currentElapsedTime - initTime - waitTime);
                countingDown = true;
            }

            if (countingDown)
            {
                int td = currentElapsedTime - startCountingDownTime;
                // With time 10000 and td 400 the fill is 0.96; Math.Min caps it at 1.
                view.Set(Math.Min(1f, 1 - (float)td / time));

                if (td >= time)
                {
                    scheduler.ElapsedTimeChanged -= ElapsedTimeChanged;
                    Disappear();
                }
            }
        }

        public void Disappear()
        {
            // Ensures the disappear animation is triggered at most once, whether from the
            // countdown ending or from the owner.
            if (!disapearedFlag)
            {
                view.Disappear();
                disapearedFlag = true;
            }
        }

        public void Stop()
        {
            if (scheduler != null)
            {
                scheduler.ElapsedTimeChanged -= ElapsedTimeChanged;
            }
        }
    }
}
