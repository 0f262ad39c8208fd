/*
 * Holds the eth0 interface's addressing, reached through Interfaces, which both NetCfg and NetInfo
 * expose.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Eth0 object
///</summary>
public class Eth0
{
    /// <summary>
    /// Address, broadcast, gateway and netmask are plain strings, so this type checks no address
    /// format and accepts any text.
    /// </summary>
    public string Address { get; set; } = default!;

    public string Broadcast { get; set; } = default!;

    public string Family { get; set; } = default!;

    public string Gateway { get; set; } = default!;

    public string Method { get; set; } = default!;

    ///<summary>
    /// Read-only
    ///</summary>
    public string Nameserver1 { get; set; } = default!;

    ///<summary>
    /// Read-only
    ///</summary>
    public string Nameserver2 { get; set; } = default!;

    public string Netmask { get; set; } = default!;
}
