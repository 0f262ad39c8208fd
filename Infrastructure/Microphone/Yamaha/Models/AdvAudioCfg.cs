namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AdvAudioCfg object
///</summary>
public class AdvAudioCfg
{
    ///<summary>
    /// AEC Type (0=high, 1=middle, 2=low, 3=off)
    ///</summary>
    public List<int> AecType { get; set; } = default!;

    ///<summary>
    /// AGC Speed (0=low,1=middle,2=high)
    ///</summary>
    public List<int> AgcSpeed { get; set; } = default!;

    ///<summary>
    /// AGC Type (0=off,1=on)
    ///</summary>
    public List<int> AgcType { get; set; } = default!;

    ///<summary>
    /// AI Mode (0=off,1=pre,2=post)
    ///</summary>
    public List<int> AiMode { get; set; } = default!;

    ///<summary>
    /// Automix (0=off,1=on)
    ///</summary>
    public List<int> Automix { get; set; } = default!;

    ///<summary>
    /// DR Type
    ///</summary>
    public List<int> DerevType { get; set; } = default!;

    ///<summary>
    /// FE Mute (0=off,1=on)
    ///</summary>
    public int FeMute { get; set; } = default!;

    ///<summary>
    /// Gain Type (0=analog, 1=mixed)
    ///</summary>
    public List<int> GainType { get; set; } = default!;

    ///<summary>
    /// Network Audio Output Equalizer
    ///</summary>
    public List<NeOutEq> NeOutEq { get; set; } = default!;

    ///<summary>
    /// Network Output Fader Level
    ///</summary>
    public List<int> NeOutFaderLevel { get; set; } = default!;

    ///<summary>
    /// Network Output Fader On
    ///</summary>
    public List<int> NeOutFaderOn { get; set; } = default!;

    ///<summary>
    /// Network Output Fader Mute
    ///</summary>
    public List<int> NeOutMute { get; set; } = default!;

    ///<summary>
    /// NR Type
    ///</summary>
    public List<int> NrType { get; set; } = default!;
}
