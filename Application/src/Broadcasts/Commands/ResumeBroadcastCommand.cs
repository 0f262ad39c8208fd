using Domain.Entities;
using MediatR;

namespace Application.Broadcasts.Commands;

/// <summary>
/// The hub asks this backend to resume a broadcast.
/// </summary>
public class ResumeBroadcastCommand : IRequest
{
    public int Id { get; set; }

    public Broadcast Broadcast { get; set; } = null!;
}
