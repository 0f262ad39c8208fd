namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Wired8021x object
///</summary>
public class Wired8021x
{
    /// <summary>
    /// When false, 802.1x authentication is off and the credentials below are not used.
    /// </summary>
    public bool Enabled { get; set; } = default!;

    ///<summary>
    /// Authentication method, WPA | WPA2 | WPA3
    ///</summary>
    public string Method { get; set; } = default!;

    ///<summary>
    /// Password for 802.1x authentication
    ///</summary>
    public string Password { get; set; } = default!;

    ///<summary>
    /// Username for 802.1x authentication
    ///</summary>
    public string Username { get; set; } = default!;
}
