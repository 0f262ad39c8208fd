/*
 * Applies a scene named by the hub to each broadcast whose stored state is Broadcasting. For each
 * one it publishes a SceneChangedEvent carrying that broadcast's id and the scene name used.
 */
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Enums;
using Domain.Events;
using MediatR;

namespace Application.Broadcasts.EventHandlers;

/// <summary>
/// Switches every broadcast that is live to the scene the hub names.
/// </summary>
public class SceneChangingEventHandler : INotificationHandler<SceneChangingEvent>
{
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;
    private readonly IMediator mediator;

    public SceneChangingEventHandler(IVideoStreamService videoStreamService, IStateService stateService, IMediator mediator)
    {
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
        this.mediator = mediator;
    }

    public async Task Handle(SceneChangingEvent notification, CancellationToken cancellationToken)
    {
        // A null scene name is passed on as the empty string.
        var sceneName = notification.SceneChange.SceneName ?? "";
        // Paused, Starting and every other state are skipped. Broadcasts are switched one after
        // another, and an exception ends the loop for those not yet reached.
        foreach (var state in stateService.GetStates().Where(s => s.BroadcastState == BroadcastState.Broadcasting))
        {
            await videoStreamService.ChangeSceneAsync(state.BroadcastId, sceneName, cancellationToken);
            await mediator.Publish(new SceneChangedEvent(new SceneChange { BroadcastId = state.BroadcastId, SceneName = sceneName }), cancellationToken);
        }
    }
}
