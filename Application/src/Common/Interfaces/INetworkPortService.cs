namespace Application.Common.Interfaces;

/// <summary>
/// Finds which process listens on a TCP port.
/// </summary>
public interface INetworkPortService
{
    /// <summary>The id of the process listening on the port, or -1 when there is none.</summary>
    Task<int> GetProcessIdFromPort(int port);
}
