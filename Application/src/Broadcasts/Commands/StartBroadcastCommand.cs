using Domain.Entities;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The hub asks this backend to start a broadcast.
/// </summary>
public class StartBroadcastCommand : IRequest
{
    public int Id { get; set; }

    public Broadcast Broadcast { get; set; } = null!;
}
