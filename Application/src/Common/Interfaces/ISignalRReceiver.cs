using Application.Common.Models;
using Domain.Entities;

namespace Application.Common.Interfaces;

/// <summary>
/// The connection to the OVP hub: receives its commands and sends it answers.
/// </summary>
public interface ISignalRReceiver
{
    Task<ApplicationResult> ConnectAsync(CancellationToken cancellationToken);

    Task<ApplicationResult> SendNotificationAsync(int categoryId, string notification, string message, CancellationToken cancellationToken);

    Task<ApplicationResult> SendPongResponseAsync(int categoryId, CancellationToken cancellationToken);

    Task<ApplicationResult> SendStreamStateAsync(int categoryId, int broadcastId, StreamState state, CancellationToken cancellationToken);

    /// <summary>Logs the health of the connection.</summary>
    void LogHealthMetrics();
}
