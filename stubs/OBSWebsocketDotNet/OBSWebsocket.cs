// Stand-in for the OBSWebsocketDotNet package (not served by NuGet here): only the members ABS
// calls, written from those calls.
namespace OBSWebsocketDotNet;

/// <summary>
/// A client of the obs-websocket server of one OBS Studio instance.
/// </summary>
public class OBSWebsocket
{
    /// <summary>Raised once the server has accepted the client.</summary>
    public event EventHandler? Connected;

    /// <summary>Starts connecting; Connected tells when it is done.</summary>
    public void ConnectAsync(string url, string password)
    {
        throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");
    }
}
