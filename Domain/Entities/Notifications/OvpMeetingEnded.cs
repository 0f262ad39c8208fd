/*
 * Meeting end payload: broadcast id and an optional end time.
 */
using System;

namespace Domain.Entities.Notifications
{
    public class OvpMeetingEnded
    {
        public int BroadcastId { get; set; }

        public DateTime? Ended { get; set; }
    }
}
