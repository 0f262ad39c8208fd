/*
 * Holds one quick transition's name, duration, id, fade_to_black flag and untyped hotkey list.
 */
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    public class QuickTransition
    {
        public string name { get; set; }
        public int duration { get; set; }
        public List<object> hotkeys { get; set; }
        public int id { get; set; }
        public bool fade_to_black { get; set; }
    }
}
