/*
 * Notification holding the resumed broadcast, assigned once by the constructor, with no setter.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastResumedEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastResumedEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
