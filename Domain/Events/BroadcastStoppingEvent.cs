/*
 * Notification for a broadcast being stopped, with the broadcast assigned once through the
 * constructor.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastStoppingEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastStoppingEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
