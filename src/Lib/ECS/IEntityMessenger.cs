/*
 * String-keyed messaging: Broadcast sends a source entity and an int param, which defaults to 0,
 * under an event id, and listeners subscribe or unsubscribe per id.
 */
using System;

namespace Lib.ECS
{
    public interface IEntityMessenger
    {
        void Broadcast(string eventId, int sourceEntity, int param = 0);
        void SubscribeTo(string eventId, Action<int,int> listener);
        void UnsubscribeFrom(string eventId, Action<int, int> listener);
    }
}
