/*
 * Holds the SNMP settings exposed as Root.SnmpCfg: an on/off flag, contact name, device location,
 * read-only community and server address, all unvalidated.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// SnmpCfg object
///</summary>
public class SnmpCfg
{
    public string ContactName { get; set; } = default!;

    public string DeviceLocation { get; set; } = default!;

    public bool Enabled { get; set; } = default!;

    public string ReadOnlyCommunity { get; set; } = default!;

    public string ServerAddress { get; set; } = default!;
}
