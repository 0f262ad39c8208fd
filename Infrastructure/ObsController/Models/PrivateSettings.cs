/*
 * Empty class, so any JSON object deserialized into it is discarded.
 */
namespace Infrastructure.ObsController.Models
{
    public class PrivateSettings
    {
    }
}
