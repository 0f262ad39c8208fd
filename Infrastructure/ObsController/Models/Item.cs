/*
 * Mirrors one scene item of the OBS scene-collection JSON. Its lower-case property names match the
 * file's keys, so they bind as they stand.
 */
namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// An item of a scene: where and how one source is placed on the canvas.
    /// </summary>
    public class Item
    {
        public string name { get; set; }
        public string source_uuid { get; set; }
        public bool visible { get; set; }
        public bool locked { get; set; }
        public double rot { get; set; }
        public Pos pos { get; set; }
        public Scale scale { get; set; }
        public int align { get; set; }
        public int bounds_type { get; set; }
        public int bounds_align { get; set; }
        public Bounds bounds { get; set; }
        public int crop_left { get; set; }
        public int crop_top { get; set; }
        public int crop_right { get; set; }
        public int crop_bottom { get; set; }
        public int id { get; set; }
        public bool group_item_backup { get; set; }
        public int scale_filter { get; set; }
        public int blend_method { get; set; }
        public int blend_type { get; set; }
        /// <summary>
        /// The item's transitions; when null, the configuration service's serializer, which ignores
        /// nulls, leaves them out of written files.
        /// </summary>
        public ShowTransition show_transition { get; set; }
        public HideTransition hide_transition { get; set; }
        public PrivateSettings private_settings { get; set; }
        public ScaleRef scale_ref { get; set; }
    }
}
