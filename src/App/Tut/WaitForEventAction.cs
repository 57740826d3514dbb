/*
 * Tutorial action that registers on the UI event dispatcher and waits for an event whose type name
 * and both parameters match, then invokes EvenAction once and unregisters. Cancel unregisters
 * without invoking.
 */
using Lib.Ui;
using UnityEngine;
using Lib.Ui.Evt;

namespace App.Tut
{
    public class WaitForEventAction : TAction
    {
        public System.Action EvenAction;
        private string eventName;
        private string eventParam;
        private string eventParam2;

        public WaitForEventAction(string eventName, string eventParam, string eventParam2 = null)
        {
            this.eventName = eventName;
            this.eventParam = eventParam;
            this.eventParam2 = eventParam2;
        }

        public override void Perform()
        {
            base.Perform();
            Root.Instance.UiManager.EventDispatcher.Register(OnEvent);
        }

        public void Cancel()
        {
            Root.Instance.UiManager.EventDispatcher.Unregister(OnEvent);
        }

        private void OnEvent(Lib.Ui.Evt.Event evt)
        {
            // The type is compared by its ToString name; eventParam2 defaults to null, so by
            // default the event's Param2 must be null too.
            if (evt.Type.ToString() == eventName && evt.Param == eventParam && evt.Param2 == eventParam2)
            {
                EvenAction.Invoke();
                // Unregistered after the callback, so later matching events are ignored.
                Root.Instance.UiManager.EventDispatcher.Unregister(OnEvent);
            }
        }
    }
}
