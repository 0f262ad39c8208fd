namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AdvAudio object
///</summary>
public class AdvAudio
{
    ///<summary>
    /// Advanced Audio version number
    ///</summary>
    public string Version { get; set; } = default!;
}
