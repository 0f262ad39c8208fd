using Application.Common.Interfaces;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Closes what is left of a broadcast the OVP backend no longer knows, and forgets its state.
/// </summary>
public class CleanUpBroadcastCommandHandler : IRequestHandler<CleanUpBroadcastCommand>
{
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;

    public CleanUpBroadcastCommandHandler(IVideoStreamService videoStreamService, IStateService stateService)
    {
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
    }

    public async Task Handle(CleanUpBroadcastCommand request, CancellationToken cancellationToken)
    {
        await videoStreamService.CloseStreamSourcesAsync(request.Id, cancellationToken);
        stateService.RemoveState(request.Id);
    }
}
