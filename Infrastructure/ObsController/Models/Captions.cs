namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// Settings of the captions module.
    /// </summary>
    public class Captions
    {
        public string source { get; set; }
        public bool enabled { get; set; }
        public int lang_id { get; set; }
        public string provider { get; set; }
    }
}
