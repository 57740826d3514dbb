/*
 * Countdown message whose label shows the whole seconds left, read each frame from a supplied
 * delegate.
 */
using System;
using UnityEngine;

namespace App.Ui
{
    public class BattleCountDownTimeMessage : BattleMessage
    {
        private Func<float> secRemaining;
        
        public void Init(Func<float> secRemaining)
        {
            this.secRemaining = secRemaining;
            label.color = new Color(1f, 0.2901961f, 0.2901961f);
        }

        private void Update()
        {
            // The cast truncates and Max clamps at zero, so 3.7 shows "3" and any value below 1
            // shows an empty label.
            int time = Math.Max(0, (int)secRemaining());
            SetText(time > 0 ? time.ToString() : string.Empty);
        }
    }
}
