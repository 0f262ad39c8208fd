using System;

namespace Domain.Entities
{
    /// <summary>
    /// An audio capture device as found on this machine.
    /// </summary>
    public class AudioDeviceConfiguration
    {
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceId { get; set; } = string.Empty;

        public bool IsDefault { get; set; }

        public DateTime LastValidated { get; set; }

        public bool IsAvailable { get; set; }
    }
}
