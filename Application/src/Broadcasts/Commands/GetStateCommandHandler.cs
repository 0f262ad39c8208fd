using Application.Common.Interfaces;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Answers the hub with the state this backend holds for the broadcast; one it does not know is
/// Idle.
/// </summary>
public class GetStateCommandHandler : IRequestHandler<GetStateCommand>
{
    private readonly IStateService stateService;
    private readonly ISignalRReceiver signalRReceiver;
    private readonly IOvpApiService ovpApiService;

    public GetStateCommandHandler(IStateService stateService, ISignalRReceiver signalRReceiver, IOvpApiService ovpApiService)
    {
        this.stateService = stateService;
        this.signalRReceiver = signalRReceiver;
        this.ovpApiService = ovpApiService;
    }

    public async Task Handle(GetStateCommand request, CancellationToken cancellationToken)
    {
        // The broadcast's category goes with the state; the receiver has just read the broadcast,
        // so this comes from the cache.
        var broadcast = await ovpApiService.GetBroadcastByIdAsync(request.BroadcastId, cancellationToken);
        var state = stateService.GetState(request.BroadcastId);
        await signalRReceiver.SendStreamStateAsync(broadcast?.SectionId ?? state.CategoryId, request.BroadcastId, state, cancellationToken);
    }
}
