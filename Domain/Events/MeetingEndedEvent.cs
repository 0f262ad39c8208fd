/*
 * Notification wrapping a meeting-end payload in a read-only property.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class MeetingEndedEvent(OvpMeetingEnded meetingEnded) : BaseEvent
    {

        public OvpMeetingEnded MeetingEnded { get; } = meetingEnded;
    }
}
