/*
 * Mirrors one entry of the scene collection's sources and is the base of the capture-device
 * models; lower-case names bind to the file's keys as they stand.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// A source of the scene file: an input such as a capture device, or a scene with its items.
    /// </summary>
    public class Source
    {
        public string name { get; set; }
        public string uuid { get; set; }
        public string id { get; set; }
        public string versioned_id { get; set; }
        /// <summary>
        /// Settings hold the source's type-specific values: the item list for a scene, device_id
        /// for a capture device.
        /// </summary>
        public Settings settings { get; set; }
        public int mixers { get; set; }
        public int sync { get; set; }
        public int flags { get; set; }
        public double volume { get; set; }
        public double balance { get; set; }
        public bool enabled { get; set; }
        public bool muted { get; set; }
        /// <summary>
        /// These two keys contain hyphens, which C# names cannot, so the attribute maps them.
        /// </summary>
        [JsonProperty("push-to-mute")]
        public bool pushtomute { get; set; }
        [JsonProperty("push-to-talk")]
        public bool pushtotalk { get; set; }
        public int monitoring_type { get; set; }
        public int deinterlace_mode { get; set; }
        public int deinterlace_field_order { get; set; }
        public Hotkeys hotkeys { get; set; }
        public PrivateSettings private_settings { get; set; }
        public List<object> filters { get; set; }
    }
}
