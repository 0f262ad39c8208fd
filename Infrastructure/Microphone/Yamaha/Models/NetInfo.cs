namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// NetInfo object
///</summary>
public class NetInfo
{
    ///<summary>
    /// The device hostname
    ///</summary>
    public string Hostname { get; set; } = default!;

    /// <summary>
    /// Current values per network interface as the device reports them.
    /// </summary>
    public Interfaces Interfaces { get; set; } = default!;
}
