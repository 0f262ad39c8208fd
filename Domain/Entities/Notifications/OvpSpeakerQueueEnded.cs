/*
 * Speaker queue end payload identifying broadcast, bookmark and speaker, with an optional end
 * time.
 */
using System;

namespace Domain.Entities.Notifications
{
    public class OvpSpeakerQueueEnded
    {
        public int BroadcastId { get; set; }

        public int BookmarkId { get; set; }

        public int SpeakerId { get; set; }

        public DateTime? Ended { get; set; }

    }
}
