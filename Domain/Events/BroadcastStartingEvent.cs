/*
 * Notification for a starting broadcast, holding it in a getter-only property that the constructor
 * sets.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastStartingEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastStartingEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
