/*
 * Notification wrapping one StreamStatistics snapshot, passed in at construction and exposed as
 * Statistics.
 */
using Domain.Common;
using Domain.Entities;

namespace Domain.Events
{
    public class BroadcastStatusEvent(StreamStatistics streamStatistics) : BaseEvent
    {
        public StreamStatistics Statistics { get; } = streamStatistics;

    }

}
