using Application.Common.Interfaces;
using Domain.Events;
using MediatR;

namespace Application.Broadcasts.EventHandlers;

/// <summary>
/// Keeps each camera's statistics in the database.
/// </summary>
public class BroadcastStatusEventHandler : INotificationHandler<BroadcastStatusEvent>
{
    private readonly IBroadcastMonitorService broadcastMonitorService;

    public BroadcastStatusEventHandler(IBroadcastMonitorService broadcastMonitorService)
    {
        this.broadcastMonitorService = broadcastMonitorService;
    }

    /// <summary>
    /// The cameras of a broadcast report at the same time; one at a time, the first creates the
    /// broadcast's row and the others find it.
    /// </summary>
    private static readonly SemaphoreSlim OneAtATime = new(1, 1);

    public async Task Handle(BroadcastStatusEvent notification, CancellationToken cancellationToken)
    {
        await OneAtATime.WaitAsync(cancellationToken);
        try
        {
            await broadcastMonitorService.StoreBroadcastStatusBatch([notification.Statistics], cancellationToken);
        }
        finally
        {
            OneAtATime.Release();
        }
    }
}
