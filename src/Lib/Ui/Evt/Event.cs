/*
 * Carries a UI event type with up to two string parameters and relays it through the UiManager's
 * EventDispatcher, reached via App.Root. Sending is skipped while no Root instance exists.
 * Unregistering is skipped while the app is quitting, but registering has no such guard.
 */
using System;

namespace Lib.Ui.Evt
{
    public class Event
    {
        public Event(Types type, string param, string param2 = null)
        {
            Type = type;
            Param = param;
            Param2 = param2;
        }

        public Types Type  { get; private set; }

        public string Param { get; private set; }

        /// <summary>
        /// Type-specific dispatcher handlers receive only Param, so Param2 reaches only handlers
        /// registered for all events.
        /// </summary>
        public string Param2 { get; private set; }

        public void Send()
        {
            if (App.Root.instance != null)
            {
                App.Root.Instance.UiManager.EventDispatcher.Dispatch(this);
            }
        }

        public static void Register(Action<Event> action)
        {
            App.Root.Instance.UiManager.EventDispatcher.Register(action);
        }

        public static void Unregister(Action<Event> action)
        {
            if (!App.Root.IsQuitting)
            {
                App.Root.Instance.UiManager.EventDispatcher.Unregister(action);
            }
        }
    }
}
