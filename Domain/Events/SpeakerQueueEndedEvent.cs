/*
 * Notification wrapping a speaker-queue end payload, stored once from the constructor argument.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class SpeakerQueueEndedEvent(OvpSpeakerQueueEnded speakerQueueEnded) : BaseEvent
    {

        public OvpSpeakerQueueEnded SpeakerQueueEnded { get; } = speakerQueueEnded;
    }
}
