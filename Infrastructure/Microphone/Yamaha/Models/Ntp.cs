namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Ntp object
///</summary>
public class Ntp
{
    ///<summary>
    /// NTP enabled
    ///</summary>
    public bool Enabled { get; set; } = default!;

    ///<summary>
    /// NTP server hostname or IP address
    ///</summary>
    public string NtpServer1 { get; set; } = default!;

    ///<summary>
    /// NTP server hostname or IP address
    ///</summary>
    public string NtpServer2 { get; set; } = default!;

    ///<summary>
    /// NTP server hostname or IP address
    ///</summary>
    public string NtpServer3 { get; set; } = default!;

    ///<summary>
    /// NTP server hostname or IP address
    ///</summary>
    public string NtpServer4 { get; set; } = default!;
}
