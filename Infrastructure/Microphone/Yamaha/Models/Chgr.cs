namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Chgr object
///</summary>
public class Chgr
{
    /// <summary>
    /// CHGR branch number, read together with Label and Version.
    /// </summary>
    public int Branch { get; set; } = default!;

    ///<summary>
    /// CHGR label
    ///</summary>
    public string Label { get; set; } = default!;

    ///<summary>
    /// CHGR version number
    ///</summary>
    public int Version { get; set; } = default!;
}
