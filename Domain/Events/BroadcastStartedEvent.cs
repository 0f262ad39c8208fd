/*
 * Notification carrying the started broadcast, whose reference cannot be replaced after
 * construction.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastStartedEvent : BaseEvent
    {
        public Domain.Entities.Broadcast Broadcast { get; }

        public BroadcastStartedEvent(Domain.Entities.Broadcast broadcast)
        {
            Broadcast = broadcast;
        }
    }
}
