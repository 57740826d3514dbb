/*
 * Sets every listed GameObject active or inactive, as Enable says, and sends ActionFinished at
 * once from OnRun. Entries must not be null. OnUpdate always returns false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Lib.Ui.Evt;

namespace Lib.Ui.Action
{
    [Serializable]
    public class ActionEnabler : ActionBase
    {
        public bool Enable;
        public List<GameObject> GameObjects = new List<GameObject>();

        protected override void OnRun()
        {
            foreach (var go in GameObjects)
            {
                go.SetActive(Enable);
            }

            // send done event
            (new Evt.Event(Evt.Types.ActionFinished, Name, null)).Send();
        }

        protected override bool OnUpdate()
        {
            return false;
        }
    }
}
