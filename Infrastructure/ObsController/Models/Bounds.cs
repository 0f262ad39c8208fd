/*
 * Plain pair of double coordinates, x and y, with no behaviour.
 */
namespace Infrastructure.ObsController.Models
{
    public class Bounds
    {
        public double x { get; set; }
        public double y { get; set; }
    }
}
