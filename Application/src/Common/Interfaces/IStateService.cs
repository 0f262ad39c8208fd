using Domain.Entities;
using Domain.Enums;

namespace Application.Common.Interfaces;

/// <summary>
/// Holds the state of each broadcast this backend handles.
/// </summary>
public interface IStateService
{
    /// <summary>The state of the broadcast; Idle when it is not known.</summary>
    StreamState GetState(int broadcastId);

    /// <summary>Records the broadcast's new state and returns it.</summary>
    StreamState SetState(int broadcastId, int categoryId, BroadcastState broadcastState);

    /// <summary>The states of the broadcasts it knows.</summary>
    IEnumerable<StreamState> GetStates();

    /// <summary>Forgets the broadcast.</summary>
    void RemoveState(int broadcastId);
}
