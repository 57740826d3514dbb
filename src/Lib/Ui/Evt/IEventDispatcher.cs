/*
 * Sends UI events to listeners registered either for every event or for one Types value with a
 * string payload.
 */
using System;

namespace Lib.Ui.Evt
{
    public interface IEventDispatcher
    {
        void Dispatch(Event evt);

        void Register(Action<Event> action);
        void Register(Types type, Action<string> action);

        void Unregister(Action<Event> action);
        void Unregister(Types type, Action<string> action);
    }
}
