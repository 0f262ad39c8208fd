/*
 * Groups per-module settings under their JSON keys; dashed keys are renamed with JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    public class Modules
    {
        [JsonProperty("scripts-tool")]
        public List<object> scriptstool { get; set; }

        [JsonProperty("output-timer")]
        public OutputTimer outputtimer { get; set; }

        [JsonProperty("auto-scene-switcher")]
        public AutoSceneSwitcher autosceneswitcher { get; set; }

        /// <summary>
        /// No attribute here, so the key is matched by the property name itself.
        /// </summary>
        public Captions captions { get; set; }
    }
}
