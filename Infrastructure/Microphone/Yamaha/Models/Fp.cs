namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Fp object
///</summary>
public class Fp
{
    /// <summary>
    /// FP branch number, read together with Label and Version.
    /// </summary>
    public int Branch { get; set; } = default!;

    ///<summary>
    /// FP label
    ///</summary>
    public string Label { get; set; } = default!;

    ///<summary>
    /// FP version number
    ///</summary>
    public int Version { get; set; } = default!;
}
