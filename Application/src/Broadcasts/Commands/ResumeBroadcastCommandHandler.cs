/*
 * Moves a paused broadcast from Resuming back to Broadcasting. Each state goes through the SignalR
 * receiver with the state service, and a domain event is published after it. The stream is resumed
 * between the two pairs.
 */
using Application.Common.Interfaces;
using Domain.Enums;
using Domain.Events;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Resumes a paused broadcast: its cameras show the live scene again.
/// </summary>
public class ResumeBroadcastCommandHandler : IRequestHandler<ResumeBroadcastCommand>
{
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;
    private readonly ISignalRReceiver signalRReceiver;
    private readonly IMediator mediator;

    public ResumeBroadcastCommandHandler(IVideoStreamService videoStreamService, IStateService stateService, ISignalRReceiver signalRReceiver, IMediator mediator)
    {
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
        this.signalRReceiver = signalRReceiver;
        this.mediator = mediator;
    }

    public async Task Handle(ResumeBroadcastCommand request, CancellationToken cancellationToken)
    {
        // Resuming is sent and published before the stream call. If ResumeStreamAsync throws, the
        // exception leaves the handler and Broadcasting is never sent.
        await signalRReceiver.SendState(stateService, request.Broadcast, BroadcastState.Resuming, cancellationToken);
        await mediator.Publish(new BroadcastResumingEvent(request.Broadcast), cancellationToken);
        await videoStreamService.ResumeStreamAsync(request.Broadcast.Id, cancellationToken);
        // Resume ends in Broadcasting, the same state a start ends in; no separate resumed state
        // is sent.
        await signalRReceiver.SendState(stateService, request.Broadcast, BroadcastState.Broadcasting, cancellationToken);
        await mediator.Publish(new BroadcastResumedEvent(request.Broadcast), cancellationToken);
    }
}
