/*
 * Notification for a resuming broadcast, exposing that broadcast through a getter-only property
 * set at construction.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastResumingEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastResumingEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
