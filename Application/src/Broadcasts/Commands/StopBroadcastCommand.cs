using Domain.Entities;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The hub asks this backend to stop a broadcast.
/// </summary>
public class StopBroadcastCommand : IRequest
{
    public int Id { get; set; }

    public Broadcast Broadcast { get; set; } = null!;
}
