using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The OVP backend no longer knows the broadcast: whatever is left of it here goes.
/// </summary>
public class CleanUpBroadcastCommand : IRequest
{
    public int Id { get; set; }
}
