/*
 * Notification wrapping a speaker-queue start payload that holds broadcast, bookmark and speaker
 * ids.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class SpeakerQueueStartedEvent(OvpSpeakerQueueStarted speakerQueueStarted) : BaseEvent
    {

        public OvpSpeakerQueueStarted SpeakerQueueStarted { get; } = speakerQueueStarted;
    }
}
