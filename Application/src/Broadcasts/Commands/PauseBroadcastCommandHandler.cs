/*
 * Moves a broadcast from Pausing to Paused. Each state goes through the SignalR receiver together
 * with the state service, and a domain event is published after it. The stream itself is paused
 * between those two pairs.
 */
using Application.Common.Interfaces;
using Domain.Enums;
using Domain.Events;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Pauses a broadcast: its cameras show the pause scene while the stream goes on.
/// </summary>
public class PauseBroadcastCommandHandler : IRequestHandler<PauseBroadcastCommand>
{
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;
    private readonly ISignalRReceiver signalRReceiver;
    private readonly IMediator mediator;

    public PauseBroadcastCommandHandler(IVideoStreamService videoStreamService, IStateService stateService, ISignalRReceiver signalRReceiver, IMediator mediator)
    {
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
        this.signalRReceiver = signalRReceiver;
        this.mediator = mediator;
    }

    public async Task Handle(PauseBroadcastCommand request, CancellationToken cancellationToken)
    {
        // Pausing is sent and published before the stream is touched. If PauseStreamAsync throws,
        // nothing here catches it, Paused is never sent, and the last state sent stays Pausing.
        await signalRReceiver.SendState(stateService, request.Broadcast, BroadcastState.Pausing, cancellationToken);
        await mediator.Publish(new BroadcastPausingEvent(request.Broadcast), cancellationToken);
        // The stream is addressed by request.Broadcast.Id; request.Id is not read in this handler.
        await videoStreamService.PauseStreamAsync(request.Broadcast.Id, cancellationToken);
        await signalRReceiver.SendState(stateService, request.Broadcast, BroadcastState.Paused, cancellationToken);
        await mediator.Publish(new BroadcastPausedEvent(request.Broadcast), cancellationToken);
    }
}
