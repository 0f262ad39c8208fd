/*
 * Publishes the stopping event and sends Stopping, then runs four cleanup steps through the
 * logger's Step helper with one shared message template. After that it sends Idle and publishes
 * the stopped event. Only the four steps go through Step; sending state and publishing have no
 * catch around them here.
 */
using Application.Common;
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
        // Here the event is published before the state is sent, the reverse of the order the
        // pause, resume and start handlers use.
        await mediator.Publish(new BroadcastStoppingEvent(broadcast), cancellationToken);
        await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Stopping, cancellationToken);
        // The steps run in order: stream, recording, stream sources, database row. The sources are
        // closed only after the stream and the recording were asked to stop.
        await logger.Step(() => videoStreamService.StopStreamAsync(broadcast.Id, cancellationToken), StepFailed, broadcast.Id, "stop the stream");
        await logger.Step(() => videoStreamService.StopRecordingAsync(broadcast.Id, cancellationToken), StepFailed, broadcast.Id, "stop the recording");
        await logger.Step(() => videoStreamService.CloseStreamSourcesAsync(broadcast.Id, cancellationToken), StepFailed, broadcast.Id, "close the stream sources");
        await logger.Step(() => broadcastMonitorService.MarkBroadcastAsStopped(broadcast.Id, cancellationToken), StepFailed, broadcast.Id, "mark it stopped");
        // Idle is sent once all four steps have returned.
        await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Idle, cancellationToken);
        await mediator.Publish(new BroadcastStoppedEvent(broadcast), cancellationToken);
        logger.LogInformation("Broadcast {BroadcastId} stopped", broadcast.Id);
    }

    /// <summary>
    /// Template passed to Step; with the id 42 and the text "stop the recording" it reads
    /// "Broadcast 42: could not stop the recording".
    /// </summary>
    private const string StepFailed = "Broadcast {BroadcastId}: could not {Step}";
}
