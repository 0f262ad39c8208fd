using Domain.Entities;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The hub asks this backend to pause a broadcast.
/// </summary>
public class PauseBroadcastCommand : IRequest
{
    public int Id { get; set; }

    public Broadcast Broadcast { get; set; } = null!;
}
