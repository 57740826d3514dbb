/*
 * Keeps two kinds of subscriber: handlers that receive every Event, and handlers keyed by event
 * Types that receive only the event's Param. Dispatch calls all general handlers first, then the
 * chain for the event's type if one exists. Unregistering is ignored while the app is quitting.
 */
using System;
using System.Collections.Generic;

namespace Lib.Ui.Evt
{
    public class EventDispatcher : IEventDispatcher
    {
        /// <summary>
        /// A multicast delegate: an action registered twice is called twice and must be
        /// unregistered twice.
        /// </summary>
        private Action<Event> EventHandlers;
        private Dictionary<Types, Action<string>> SpecialEventHandler;

        public EventDispatcher()
        {
            SpecialEventHandler = new Dictionary<Types, Action<string>>();
        }

        public void Dispatch(Event evt)
        {
            if (EventHandlers != null)
            {
                EventHandlers(evt);
            }

            Action<string> special;
            if (SpecialEventHandler != null && SpecialEventHandler.TryGetValue(evt.Type, out special) && special != null)
            {
                special(evt.Param);
            }
        }

        public void Register(Action<Event> action)
        {
            EventHandlers += action;
        }

        /// <summary>
        /// The first registration for a type adds a dictionary entry, and later ones join its
        /// chain. Example: two Register(UiDrop, ...) calls leave one entry that invokes both
        /// actions.
        /// </summary>
        public void Register(Types type, Action<string> action)
        {
            Action<string> handlers;
            var exists = SpecialEventHandler.TryGetValue(type, out handlers);
            if (!exists)
            {
                handlers += action;
                SpecialEventHandler.Add(type, handlers);
            }
            else
            {
                SpecialEventHandler[type] += action;
            }
        }

        public void Unregister(Action<Event> action)
        {
            if (!App.Root.IsQuitting)
            {
                EventHandlers -= action;
            }
        }

        /// <summary>
        /// The type must have been registered before, because indexing a missing key throws
        /// KeyNotFoundException. Removing the last action leaves the key mapped to null, which
        /// Dispatch skips.
        /// </summary>
        public void Unregister(Types type, Action<string> action)
        {
            if (!App.Root.IsQuitting)
            {
                SpecialEventHandler[type] -= action;
            }
        }
    }
}
