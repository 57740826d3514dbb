/*
 * When run, plays a sound effect through the app's sound manager. A set Clip is used before
 * ClipName, and with neither set nothing plays. No finish event is sent.
 */
using System;
using UnityEngine;

namespace Lib.Ui.Action
{
    [Serializable]
    public class ActionSound : ActionBase
    {
        public string ClipName;

        public AudioClip Clip;

        protected override void OnRun()
        {
            if (Clip != null)
            {
                App.Root.Instance.Sound.PlaySfx(Clip);
            }
            else if (!string.IsNullOrEmpty(ClipName))
            {
                App.Root.Instance.Sound.PlaySfx(ClipName);
            }
        }

        protected override bool OnUpdate()
        {
            return false;
        }
    }
}
