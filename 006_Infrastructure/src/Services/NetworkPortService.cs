using Application.Common.Interfaces;

namespace Infrastructure.Services;

/// <summary>
/// Finds the process that listens on a TCP port.
/// </summary>
public class NetworkPortService : INetworkPortService
{
    public Task<int> GetProcessIdFromPort(int port)
    {
        throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");
    }
}
