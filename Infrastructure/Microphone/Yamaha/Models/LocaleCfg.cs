namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// LocaleCfg object
///</summary>
public class LocaleCfg
{
    ///<summary>
    /// "language" : "en_US.UTF-8"
    ///</summary>
    public string Language { get; set; } = default!;
}
