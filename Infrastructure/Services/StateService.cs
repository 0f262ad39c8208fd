using System.Collections.Concurrent;
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Enums;

namespace Infrastructure.Services;

/// <summary>
/// Keeps the state of each broadcast in memory; a broadcast it does not know is Idle.
/// </summary>
public class StateService : IStateService
{
    private readonly ConcurrentDictionary<int, StreamState> states = new();

    public StreamState GetState(int broadcastId)
    {
        return states.TryGetValue(broadcastId, out var state)
            ? state
            : new StreamState { BroadcastId = broadcastId, BroadcastState = BroadcastState.Idle };
    }

    public StreamState SetState(int broadcastId, int categoryId, BroadcastState broadcastState)
    {
        var state = states.GetOrAdd(broadcastId, id => new StreamState { BroadcastId = id });
        state.CategoryId = categoryId;
        state.BroadcastState = broadcastState;

        return state;
    }

    public IEnumerable<StreamState> GetStates() => states.Values.ToList();

    public void RemoveState(int broadcastId) => states.TryRemove(broadcastId, out _);
}
