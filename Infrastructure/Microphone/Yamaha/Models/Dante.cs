namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Dante object
///</summary>
public class Dante
{
    /// <summary>
    /// Dante software version, kept apart from the Dante version number.
    /// </summary>
    public string SwVersion { get; set; } = default!;

    ///<summary>
    /// Dante version number
    ///</summary>
    public string Version { get; set; } = default!;
}
