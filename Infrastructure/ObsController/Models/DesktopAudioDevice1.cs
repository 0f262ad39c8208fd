namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// The desktop audio (output capture) device of the scene file. Its settings.device_id names the device.
    /// </summary>
    public class DesktopAudioDevice1 : Source
    {
    }
}
