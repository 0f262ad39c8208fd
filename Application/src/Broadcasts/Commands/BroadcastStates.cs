/*
 * Extends ISignalRReceiver so that IStateService records the broadcast's new state first, and the
 * StreamState that SetState returns is then sent to the hub under the broadcast's section.
 */
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Enums;

namespace Application.Broadcasts.Commands;

internal static class BroadcastStates
{
    /// <summary>Records the broadcast's new state and sends it to the hub.</summary>
    public static async Task SendState(this ISignalRReceiver signalRReceiver, IStateService stateService, Broadcast broadcast, BroadcastState state, CancellationToken cancellationToken)
    {
        await signalRReceiver.SendStreamStateAsync(broadcast.SectionId, broadcast.Id, stateService.SetState(broadcast.Id, broadcast.SectionId, state), cancellationToken);
    }
}
