/*
 * Notification carrying the paused broadcast entity, set once in the constructor and read-only
 * afterwards.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastPausedEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastPausedEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
