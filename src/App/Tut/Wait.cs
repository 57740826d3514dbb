/*
 * Tutorial action that schedules a one-shot empty task on the root scheduler at the current frame
 * time plus waitTime.
 */
using Lib.Ui;
using UnityEngine;
using Lib.Ui.Evt;

namespace App.Tut
{
    public class Wait : TAction
    {
        public System.Action Action;

        private float waitTime;



        public Wait(float waitTime)
        {
            this.waitTime = waitTime;
        }

        public override void Perform()
        {
            base.Perform();
            // The wait is cast to int before adding, so 1.7 adds 1.
            var handle = Root.Instance.Scheduler.Add((dt) => {})
                .Once().At(SystemTime.UtcFrameTime + (int) waitTime);
        }
    }
}
