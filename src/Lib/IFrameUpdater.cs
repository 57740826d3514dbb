/*
 * Schedules actions per frame, optionally repeating, or after a delay, and Stop cancels an action.
 */
using System;

namespace Lib
{
    public interface IFrameUpdater
    {
        void Schedule(Action action, bool repeat = false, bool endFrame = true);
        void Schedule(Action action, float after);
        void Stop(Action action);
    }
}
