/*
 * Shows a minutes:seconds clock from a millisecond value, updating the texts only when the value
 * has moved by more than a second. In hurry-up mode the digits alternate between red and white on
 * even and odd seconds. Disappear hides the clock once, either through the container's "up"
 * animation or by deactivating it at once.
 */
using System;
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class Timer : Lib.Ui.Component
    {
        [SerializeField]
        private GameObject visualContainer;

        [SerializeField]
        private Text minutesText;

        [SerializeField]
        private Text secondsText;

        [SerializeField]
        private Text timeSeparator;

        public bool Enabled { get; set; }
        private bool hurryUpMode;

        private int lastTime = -1;

        protected override void Awake()
        {
            base.Awake();

            Enabled = true;
        }

        public void SetFromMillisecond(int miliseconds)
        {
            // lastTime -1 forces the first call through. After that, with lastTime 5000, a value
            // of 5900 is skipped while 3999 or 6001 is shown. The check is on distance, so it
            // works whether the clock counts down or up.
            if (Math.Abs(miliseconds - lastTime) > 1000 || lastTime == -1)
            {
                //update only once a second
                lastTime = miliseconds;
                TimeSpan ts = TimeSpan.FromMilliseconds(miliseconds);
                // TimeSpan.Minutes is the minutes component from 0 to 59, so whole hours are not
                // shown.
                Set(ts.Minutes, ts.Seconds);

                if (hurryUpMode)
                {
                    // Uses the parity of the stored whole seconds: 6000 ms gives red and 7000 ms
                    // gives white.
                    bool flip = (((lastTime / 1000) % 2) == 0);

                    minutesText.color = flip ? Color.red : Color.white;
                    secondsText.color = flip ? Color.red : Color.white;
                    timeSeparator.color = flip ? Color.red : Color.white;
                }
            }
        }

        public void Set(int minutes, int seconds)
        {
            minutesText.text = minutes.ToString();
            // Seconds are padded to two digits, so 7 shows as "07".
            secondsText.text = (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
        }

        public void SetTimerToHurryUpMode(bool use)
        {
            this.hurryUpMode = use;
        }

        public void Disappear(bool useAnim)
        {
            // Enabled turns later calls into no-ops after the first one; Awake sets it true.
            if (Enabled)
            {
                if (useAnim) visualContainer.GetComponent<Animator>().SetTrigger("up");
                else
                {
                    visualContainer.SetActive(false);
                    gameObject.SetActive(false);
                }
                Enabled = false;
            }
        }
    }
}
