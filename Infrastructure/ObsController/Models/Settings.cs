/*
 * Settings of one source. Nullable flags and numbers stay null when their key is missing, so a
 * missing value is not read as false or zero.
 */
using System.Collections.Generic;

namespace Infrastructure.ObsController.Models
{
    public class Settings
    {
        public string device_id { get; set; }
        public int id_counter { get; set; }
        public bool custom_size { get; set; }
        public List<Item> items { get; set; }
        public string local_file { get; set; }
        /// <summary>
        /// A bool? tells an absent key (null) apart from an explicit false.
        /// </summary>
        public bool? looping { get; set; }
        public bool? restart_on_activate { get; set; }
        public string text { get; set; }
        public int? opacity { get; set; }
        public int? bk_opacity { get; set; }
        public string url { get; set; }
    }
}
