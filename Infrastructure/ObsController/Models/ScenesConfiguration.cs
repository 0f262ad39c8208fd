/*
 * Mirrors a whole scene collection's JSON, with snake_case property names matching its keys,
 * nested typed models for sources, ordering, transitions and modules, and untyped lists where no
 * shape is modelled.
 */
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    public class ScenesConfiguration
    {
        public DesktopAudioDevice1 DesktopAudioDevice1 { get; set; }

        public AuxAudioDevice1 AuxAudioDevice1 { get; set; }
        /// <summary>
        /// Two scene names are kept side by side, and nothing here requires them to match.
        /// </summary>
        public string current_scene { get; set; }
        public string current_program_scene { get; set; }
        /// <summary>
        /// List order is the scene order, since each entry carries only a name.
        /// </summary>
        public List<SceneOrder> scene_order { get; set; }
        public string name { get; set; }
        public List<Source> sources { get; set; }
        /// <summary>
        /// Untyped lists accept any JSON array content without a model class.
        /// </summary>
        public List<object> groups { get; set; }
        public List<QuickTransition> quick_transitions { get; set; }
        public List<object> transitions { get; set; }
        public List<object> saved_projectors { get; set; }
        public string current_transition { get; set; }
        public int transition_duration { get; set; }
        public bool preview_locked { get; set; }
        public bool scaling_enabled { get; set; }
        /// <summary>
        /// Scaling level and both offsets are read as stored, without any range check.
        /// </summary>
        public int scaling_level { get; set; }
        public double scaling_off_x { get; set; }
        public double scaling_off_y { get; set; }
        public Modules modules { get; set; }
        public int version { get; set; }
    }
}
