namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AudioCfg object
///</summary>
public class AudioCfg
{
    ///<summary>
    /// Audio Mode (0=mta,1=mta_speaker,2=midi,3=midi_speaker)
    ///</summary>
    public int AudioMode { get; set; } = default!;

    ///<summary>
    /// Channel map
    ///</summary>
    public List<int> ChannelMap { get; set; } = default!;

    ///<summary>
    /// Device mode
    ///</summary>
    public int DevMode { get; set; } = default!;

    ///<summary>
    /// HPF Type
    ///</summary>
    public List<int> HpfType { get; set; } = default!;

    ///<summary>
    /// Flag to enable low latency mode
    ///</summary>
    public List<int> LowLatency { get; set; } = default!;

    ///<summary>
    /// LPF Type
    ///</summary>
    public List<int> LpfType { get; set; } = default!;

    ///<summary>
    /// Mic Gain
    ///</summary>
    public List<int> MicGain { get; set; } = default!;

    ///<summary>
    /// Network Output Gain Level
    ///</summary>
    public List<int> NeOutGainLevel { get; set; } = default!;

    ///<summary>
    /// Network Output Limiter
    ///</summary>
    public List<NeOutLimiter> NeOutLimiter { get; set; } = default!;

    ///<summary>
    /// Network output mute
    ///</summary>
    public List<int> NeOutMute { get; set; } = default!;
}
