/*
 * Notification wrapping a meeting-start payload, stored from the primary constructor argument.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class MeetingStartedEvent(OvpMeetingStarted meetingStarted) : BaseEvent
    {

        public OvpMeetingStarted MeetingStarted { get; } = meetingStarted;
    }
}
