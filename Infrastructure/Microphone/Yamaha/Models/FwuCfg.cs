namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// FwuCfg object
///</summary>
public class FwuCfg
{
    /// <summary>
    /// State of a scheduled firmware install, including failure and completion flags.
    /// </summary>
    public ScheduledUpdate ScheduledUpdate { get; set; } = default!;

    /// <summary>
    /// Firmware update the device has found and whether it still waits to download or install.
    /// </summary>
    public UpdateAvailable UpdateAvailable { get; set; } = default!;

    ///<summary>
    /// Update Server configuration
    ///</summary>
    public UpdateServer UpdateServer { get; set; } = default!;
}
