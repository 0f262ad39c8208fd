/*
 * Notification carrying the stopped broadcast; the constructor stores it and no setter can change
 * it.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastStoppedEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastStoppedEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
