/*
 * Describes a seat by broadcast id, camera and microphone controller URIs, camera preset,
 * microphone id and an internal flag; it is the base of the activated and deactivated seat events.
 */
using Domain.Common;

namespace Domain.Events
{
    public class SeatChangedEvent : BaseEvent
    {
        public int BroadcastId { get; set; }

        public string CameraUri { get; set; }

        public string MicrophoneControllerUri { get; set; } 

        public string CameraPreset { get; set; }

        public string MicrophoneId { get; set; }

        public bool IsInternal { get; set; }
    }
}
