/*
 * Applies animation between lastTime and time to a skeleton with alpha, collecting fired events.
 */
using System.Collections.Generic;

namespace Spine {
    public interface Timeline {
        void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
    }
}
