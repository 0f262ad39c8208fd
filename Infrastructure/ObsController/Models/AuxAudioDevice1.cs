namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// The first auxiliary (microphone) capture device of the scene file. Its settings.device_id names the device.
    /// </summary>
    public class AuxAudioDevice1 : Source
    {
    }
}
