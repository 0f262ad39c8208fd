namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// NetCfg object
///</summary>
public class NetCfg
{
    /// <summary>
    /// Rules for generating the hostname; Hostname below applies only when these are disabled.
    /// </summary>
    public AutoHostname AutoHostname { get; set; } = default!;

    ///<summary>
    /// Network hostname, if auto assigning is disabled
    ///</summary>
    public string Hostname { get; set; } = default!;

    /// <summary>
    /// Configured settings per network interface, as opposed to the live values in NetInfo.
    /// </summary>
    public Interfaces Interfaces { get; set; } = default!;

    ///<summary>
    /// Wired 802.1x authentication method
    ///</summary>
    public Wired8021x Wired8021x { get; set; } = default!;
}
