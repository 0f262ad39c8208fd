namespace Application.Common.Exceptions;

/// <summary>
/// The OVP backend does not know the broadcast.
/// </summary>
public class BroadcastNotFoundException : Exception
{
    public int BroadcastId { get; }

    public BroadcastNotFoundException(int broadcastId)
        : base($"Broadcast {broadcastId} was not found.")
    {
        BroadcastId = broadcastId;
    }
}
