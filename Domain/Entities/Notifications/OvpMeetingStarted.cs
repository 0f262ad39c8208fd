/*
 * Meeting start payload: broadcast id and an optional start time.
 */
using System;

namespace Domain.Entities.Notifications
{
    public class OvpMeetingStarted
    {
        public int BroadcastId { get; set; }

        public DateTime? Started { get; set; }
    }
}
