namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// The duration of the transition played when the item is shown.
    /// </summary>
    public class ShowTransition
    {
        public int duration { get; set; }
    }
}
