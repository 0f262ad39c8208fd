/*
 * Maps a JSON object of hotkey bindings onto one list per key, keeping every entry untyped so
 * Newtonsoft can read any element shape without a matching class.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    public class Hotkeys
    {
        /// <summary>
        /// JsonProperty supplies the real key, since names with dots or dashes such as libobs.mute
        /// cannot be C# identifiers; the property name only strips those characters out.
        /// </summary>
        [JsonProperty("libobs.mute")]
        public List<object> libobsmute { get; set; }

        [JsonProperty("libobs.unmute")]
        public List<object> libobsunmute { get; set; }

        [JsonProperty("libobs.push-to-mute")]
        public List<object> libobspushtomute { get; set; }

        [JsonProperty("libobs.push-to-talk")]
        public List<object> libobspushtotalk { get; set; }

        [JsonProperty("OBSBasic.SelectScene")]
        public List<object> OBSBasicSelectScene { get; set; }

        /// <summary>
        /// Numbered keys get one property each, so this class reads numbers 1 to 3 only; any other
        /// number is skipped when reading.
        /// </summary>
        [JsonProperty("libobs.show_scene_item.1")]
        public List<object> libobsshow_scene_item1 { get; set; }

        [JsonProperty("libobs.hide_scene_item.1")]
        public List<object> libobshide_scene_item1 { get; set; }

        [JsonProperty("libobs.show_scene_item.2")]
        public List<object> libobsshow_scene_item2 { get; set; }

        [JsonProperty("libobs.hide_scene_item.2")]
        public List<object> libobshide_scene_item2 { get; set; }

        [JsonProperty("libobs.show_scene_item.3")]
        public List<object> libobsshow_scene_item3 { get; set; }

        [JsonProperty("libobs.hide_scene_item.3")]
        public List<object> libobshide_scene_item3 { get; set; }

        [JsonProperty("MediaSource.Restart")]
        public List<object> MediaSourceRestart { get; set; }

        [JsonProperty("MediaSource.Play")]
        public List<object> MediaSourcePlay { get; set; }

        [JsonProperty("MediaSource.Pause")]
        public List<object> MediaSourcePause { get; set; }

        [JsonProperty("MediaSource.Stop")]
        public List<object> MediaSourceStop { get; set; }

        [JsonProperty("ObsBrowser.Refresh")]
        public List<object> ObsBrowserRefresh { get; set; }
    }
}
