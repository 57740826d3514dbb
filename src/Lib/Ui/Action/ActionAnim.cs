/*
 * Shows the Animation's object and plays the named clip, or the default one when ClipName is
 * empty. It then polls each update until playback stops and sends one ActionFinished event.
 */
using System;
using UnityEngine;
using Lib.Ui.Evt;

namespace Lib.Ui.Action
{
    [Serializable]
    public class ActionAnim : ActionBase
    {
        public string ClipName;
        public Animation Animation;

        private bool Started {get; set;}

        protected override void OnRun()
        {
            Animation.gameObject.SetActive(true);

            if (string.IsNullOrEmpty(ClipName))
                Animation.Play();
            else
                Animation.Play(ClipName);

            // Started keeps OnUpdate from reporting a finish before OnRun has played anything;
            // resetting it afterwards stops a second event.
            Started = true;
        }

        protected override bool OnUpdate()
        {
            if (Started && !Animation.isPlaying)
            {
                (new Evt.Event(Evt.Types.ActionFinished, Name, null)).Send();

                Started = false;

                return true;
            }

            return false;
        }
    }
}
