namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AudioDbg object
///</summary>
public class AudioDbg
{
    ///<summary>
    /// On mutes the speaker
    ///</summary>
    public int Bypass { get; set; } = default!;

    ///<summary>
    /// Operation mode
    ///</summary>
    public int OpMode { get; set; } = default!;

    /// <summary>
    /// RMS threshold used by the audio debug settings.
    /// </summary>
    public int RmsThr { get; set; } = default!;

    ///<summary>
    /// Source
    ///</summary>
    public List<int> Src { get; set; } = default!;
}
