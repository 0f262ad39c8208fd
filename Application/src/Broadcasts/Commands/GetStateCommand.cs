using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The hub asks for the state of a broadcast.
/// </summary>
public class GetStateCommand : IRequest
{
    public int BroadcastId { get; set; }
}
