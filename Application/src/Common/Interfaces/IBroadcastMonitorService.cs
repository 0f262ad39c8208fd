using Domain.Entities;

namespace Application.Common.Interfaces;

/// <summary>
/// Keeps the status of the broadcasts in the local database.
/// </summary>
public interface IBroadcastMonitorService
{
    Task MarkBroadcastAsStopped(int broadcastId, CancellationToken cancellationToken);

    Task StoreBroadcastStatusBatch(List<StreamStatistics> streamStatisticsList, CancellationToken cancellationToken);
}
