namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// UpdateServer object
///</summary>
public class UpdateServer
{
    ///<summary>
    /// File on update server
    ///</summary>
    public string File { get; set; } = default!;

    ///<summary>
    /// Password for update server
    ///</summary>
    public string Password { get; set; } = default!;

    ///<summary>
    /// Protocol for update server (NONE | TFTP | HTTP | HTTPS | SCP)
    ///</summary>
    public string Protocol { get; set; } = default!;

    ///<summary>
    /// Hostname of update server
    ///</summary>
    public string Server { get; set; } = default!;

    ///<summary>
    /// Username for update server
    ///</summary>
    public string User { get; set; } = default!;
}
