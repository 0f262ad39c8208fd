using Application.Common.Interfaces;
using Domain.Enums;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Stops a broadcast: its stream and recording end, its stream sources close and its status in
/// the database is marked stopped. A step that fails is logged, and the others still run.
/// </summary>
public class StopBroadcastCommandHandler : IRequestHandler<StopBroadcastCommand>
{
    private readonly IVideoStreamService videoStreamService;
    private readonly IBroadcastMonitorService broadcastMonitorService;
    private readonly IStateService stateService;
    private readonly ISignalRReceiver signalRReceiver;
    private readonly IMediator mediator;
    private readonly ILogger<StopBroadcastCommandHandler> logger;

    public StopBroadcastCommandHandler(IVideoStreamService videoStreamService, IBroadcastMonitorService broadcastMonitorService, IStateService stateService,
        ISignalRReceiver signalRReceiver, IMediator mediator, ILogger<StopBroadcastCommandHandler> logger)
    {
        this.videoStreamService = videoStreamService;
        this.broadcastMonitorService = broadcastMonitorService;
        this.stateService = stateService;
        this.signalRReceiver = signalRReceiver;
        this.mediator = mediator;
        this.logger = logger;
    }

    public async Task Handle(StopBroadcastCommand request, CancellationToken cancellationToken)
    {
        var broadcast = request.Broadcast;
        await mediator.Publish(new BroadcastStoppingEvent(broadcast), cancellationToken);
        await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Stopping, cancellationToken);
        await Step("stop the stream", () => videoStreamService.StopStreamAsync(broadcast.Id, cancellationToken));
        await Step("stop the recording", () => videoStreamService.StopRecordingAsync(broadcast.Id, cancellationToken));
        await Step("close the stream sources", () => videoStreamService.CloseStreamSourcesAsync(broadcast.Id, cancellationToken));
        await Step("mark it stopped", () => broadcastMonitorService.MarkBroadcastAsStopped(broadcast.Id, cancellationToken));
        await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Idle, cancellationToken);
        await mediator.Publish(new BroadcastStoppedEvent(broadcast), cancellationToken);
        logger.LogInformation("Broadcast {BroadcastId} stopped", broadcast.Id);

        async Task Step(string name, Func<Task> step)
        {
            try
            {
                await step();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Broadcast {BroadcastId}: could not {Step}", broadcast.Id, name);
            }
        }
    }
}
