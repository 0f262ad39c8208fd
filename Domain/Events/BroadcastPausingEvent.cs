/*
 * Notification for a broadcast entering pause; the broadcast reference is fixed when the event is
 * built.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastPausingEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastPausingEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
