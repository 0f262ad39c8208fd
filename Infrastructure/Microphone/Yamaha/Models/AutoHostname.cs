namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// AutoHostname object
///</summary>
public class AutoHostname
{
    ///<summary>
    /// Enables or disables default hostname generation.
    ///</summary>
    public bool Enabled { get; set; } = default!;

    ///<summary>
    /// Read-only network name. Returns non-empty value only if auto_hostname is enabled.
    ///</summary>
    public string Name { get; set; } = default!;

    ///<summary>
    /// string to append after the serial number
    ///</summary>
    public string Postfix { get; set; } = default!;

    ///<summary>
    /// On puts the MAC address at the end of Postfix
    ///</summary>
    public bool PostfixMac { get; set; } = default!;

    ///<summary>
    /// string to append before the serial number
    ///</summary>
    public string Prefix { get; set; } = default!;
}
