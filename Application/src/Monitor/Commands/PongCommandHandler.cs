/*
 * Handles a PongCommand sent through MediatR by passing its category id, with the caller's
 * cancellation token, to the injected SignalR receiver's pong response call; the handler keeps no
 * state of its own.
 */
using Application.Common.Interfaces;
using MediatR;

namespace Application.Monitor.Commands;

/// <summary>
/// Tells the hub that this backend handles the category.
/// </summary>
public class PongCommandHandler : IRequestHandler<PongCommand>
{
    private readonly ISignalRReceiver signalRReceiver;

    public PongCommandHandler(ISignalRReceiver signalRReceiver)
    {
        this.signalRReceiver = signalRReceiver;
    }

    public async Task Handle(PongCommand request, CancellationToken cancellationToken)
    {
        await signalRReceiver.SendPongResponseAsync(request.CategoryId, cancellationToken);
    }
}
