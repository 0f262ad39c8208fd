namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AppCfg object
///</summary>
public class AppCfg
{
    ///<summary>
    /// List of microphones
    ///</summary>
    public Dictionary<string, Mic> MicList { get; set; } = default!;

    ///<summary>
    /// Device model name
    ///</summary>
    public string Model { get; set; } = default!;

    ///<summary>
    /// PHS detection (on for Asia)
    ///</summary>
    public bool PhsDetect { get; set; } = default!;

    ///<summary>
    /// Region (0=unset, 1=non-Asia, 2=Asia)
    ///</summary>
    public int Region { get; set; } = default!;

    ///<summary>
    /// RF power step
    ///</summary>
    public int RfPowerStep { get; set; } = default!;

    ///<summary>
    /// RF test mode (on to hide registration from YVC-1000)
    ///</summary>
    public bool RfTestMode { get; set; } = default!;

    ///<summary>
    /// RFPI/FP_A
    ///</summary>
    public string RfpiFpA { get; set; } = default!;

    ///<summary>
    /// RFPI/FP_B
    ///</summary>
    public string RfpiFpB { get; set; } = default!;

    ///<summary>
    /// Unit ID
    ///</summary>
    public int UnitId { get; set; } = default!;

    ///<summary>
    /// Hex color when unmuted in RM/CR connected mode
    ///</summary>
    public int UnmuteLedColorRmCrConnected { get; set; } = default!;
}
