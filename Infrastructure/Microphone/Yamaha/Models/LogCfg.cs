/*
 * Holds remote logging settings: a log-to-server flag plus the server's address and port.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// LogCfg object
///</summary>
public class LogCfg
{
    public bool LogToServer { get; set; } = default!;

    public string ServerAddress { get; set; } = default!;

    public int ServerPort { get; set; } = default!;
}
