namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// ScheduledUpdate object
///</summary>
public class ScheduledUpdate
{
    ///<summary>
    /// true if scheduled update is active
    ///</summary>
    public bool Active { get; set; } = default!;

    ///<summary>
    /// Error message
    ///</summary>
    public string Error { get; set; } = default!;

    ///<summary>
    /// Update file name
    ///</summary>
    public string File { get; set; } = default!;

    ///<summary>
    /// Information message
    ///</summary>
    public string Info { get; set; } = default!;

    ///<summary>
    /// true if installation has failed
    ///</summary>
    public bool InstallFailed { get; set; } = default!;

    ///<summary>
    /// String in ISO 8601 format with UTC offset. No value means immediate install.
    ///</summary>
    public string InstallTime { get; set; } = default!;

    ///<summary>
    /// true if scheduled update has been completed
    ///</summary>
    public bool Installed { get; set; } = default!;
}
