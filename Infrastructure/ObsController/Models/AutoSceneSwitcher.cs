using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// Settings of the automatic scene switcher module.
    /// </summary>
    public class AutoSceneSwitcher
    {
        public int interval { get; set; }
        public string non_matching_scene { get; set; }
        public bool switch_if_not_matching { get; set; }
        public bool active { get; set; }
        public List<object> switches { get; set; }
    }
}
