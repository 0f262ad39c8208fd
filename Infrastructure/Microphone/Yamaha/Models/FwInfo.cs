namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// FwInfo object
///</summary>
public class FwInfo
{
    ///<summary>
    /// Advanced audio version number
    ///</summary>
    public AdvAudio AdvAudio { get; set; } = default!;

    /// <summary>
    /// Build date and time as one string; BuildTime holds the same moment split into parts.
    /// </summary>
    public string BuildDateTime { get; set; } = default!;

    /// <summary>
    /// Build moment split into year, month, day, hour, minute and second.
    /// </summary>
    public BuildTime BuildTime { get; set; } = default!;

    ///<summary>
    /// CHGR information
    ///</summary>
    public Chgr Chgr { get; set; } = default!;

    ///<summary>
    /// Dante version, if installed
    ///</summary>
    public Dante Dante { get; set; } = default!;

    ///<summary>
    /// FP information
    ///</summary>
    public Fp Fp { get; set; } = default!;

    ///<summary>
    /// MIC information
    ///</summary>
    public Mic Mic { get; set; } = default!;

    ///<summary>
    /// Package information
    ///</summary>
    public Package Package { get; set; } = default!;
}
