namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Mic object
///</summary>
public class Mic
{
    ///<summary>
    /// Button operation mode (0=mute_toggle,1=mute_momentary,2=reset)
    ///</summary>
    public int ButtonMode { get; set; } = default!;

    ///<summary>
    /// Timestamp
    ///</summary>
    public long ConnectTime { get; set; } = default!;

    ///<summary>
    /// Local time
    ///</summary>
    public string ConnectTimeLocal { get; set; } = default!;

    ///<summary>
    /// Timestamp
    ///</summary>
    public long DisconnectTime { get; set; } = default!;

    ///<summary>
    /// Local time
    ///</summary>
    public string DisconnectTimeLocal { get; set; } = default!;

    ///<summary>
    /// Firmware version
    ///</summary>
    public int FwVersion { get; set; } = default!;

    ///<summary>
    /// Microphone group
    ///</summary>
    public int Group { get; set; } = default!;

    ///<summary>
    /// Model name
    ///</summary>
    public string ModelName { get; set; } = default!;

    ///<summary>
    /// Microphone name
    ///</summary>
    public string Name { get; set; } = default!;

    ///<summary>
    /// Out-of-area alarm active status
    ///</summary>
    public bool OutOfAreaAlarmActive { get; set; } = default!;

    ///<summary>
    /// Microphone serial number
    ///</summary>
    public string Serial { get; set; } = default!;

    ///<summary>
    /// Start mode (0=lastmodeonpower, 1=mute, 2=unmute)
    ///</summary>
    public int StartMode { get; set; } = default!;

    ///<summary>
    /// Start mute mode (0=on, 1=off)
    ///</summary>
    public int StartMuteMode { get; set; } = default!;

    ///<summary>
    /// Microphone type (1 (NW) or 2 (WL))
    ///</summary>
    public int Type { get; set; } = default!;

    ///<summary>
    /// Unit ID
    ///</summary>
    public int UnitId { get; set; } = default!;
}
