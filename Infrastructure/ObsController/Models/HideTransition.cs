/*
 * Holds a single integer duration and nothing else.
 */
namespace Infrastructure.ObsController.Models
{
    public class HideTransition
    {
        public int duration { get; set; }
    }
}
