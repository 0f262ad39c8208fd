namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Root object
///</summary>
public class Root
{
    ///<summary>
    /// Advanced audio configuration
    ///</summary>
    public AdvAudioCfg AdvAudioCfg { get; set; } = default!;

    ///<summary>
    /// Application configuration
    ///</summary>
    public AppCfg AppCfg { get; set; } = default!;

    ///<summary>
    /// Audio configuration
    ///</summary>
    public AudioCfg AudioCfg { get; set; } = default!;

    ///<summary>
    /// Audio debug/diagnostics
    ///</summary>
    public AudioDbg AudioDbg { get; set; } = default!;

    ///<summary>
    /// Dante audio
    ///</summary>
    public DanteCfg DanteCfg { get; set; } = default!;

    ///<summary>
    /// Yamaha YVC-1000/1005 Deployment Server configuration
    ///</summary>
    public DeployCfg DeployCfg { get; set; } = default!;

    ///<summary>
    /// Factory data provided at manufacturing
    ///</summary>
    public FactoryCfg FactoryCfg { get; set; } = default!;

    ///<summary>
    /// Firmware information
    ///</summary>
    public FwInfo FwInfo { get; set; } = default!;

    ///<summary>
    /// Firmware updating
    ///</summary>
    public FwuCfg FwuCfg { get; set; } = default!;

    ///<summary>
    /// Localization configuration
    ///</summary>
    public LocaleCfg LocaleCfg { get; set; } = default!;

    ///<summary>
    /// Logging configuration
    ///</summary>
    public LogCfg LogCfg { get; set; } = default!;

    ///<summary>
    /// Network configuration
    ///</summary>
    public NetCfg NetCfg { get; set; } = default!;

    ///<summary>
    /// Network information
    ///</summary>
    public NetInfo NetInfo { get; set; } = default!;

    ///<summary>
    /// Security configuration
    ///</summary>
    public SecCfg SecCfg { get; set; } = default!;

    ///<summary>
    /// Simple Network Management Protocol (SNMP)
    ///</summary>
    public SnmpCfg SnmpCfg { get; set; } = default!;

    ///<summary>
    /// Time configuration
    ///</summary>
    public TimeCfg TimeCfg { get; set; } = default!;
}
