/*
 * Notification carrying only the id of a missing broadcast.
 */
using Domain.Common;

namespace Domain.Events
{
    public class BroadcastNotFoundEvent(int broadcastId) : BaseEvent
    {
        public int BroadcastId { get; } = broadcastId;
    }
}
