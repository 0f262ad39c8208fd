/*
 * Wraps one scene name, used as an element of an ordered list.
 */
namespace Infrastructure.ObsController.Models
{
    public class SceneOrder
    {
        public string name { get; set; }
    }
}
