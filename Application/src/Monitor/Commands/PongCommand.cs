using MediatR;

namespace Application.Monitor.Commands;

/// <summary>
/// The hub asks whether a backend handles the category.
/// </summary>
public class PongCommand : IRequest
{
    public int CategoryId { get; set; }
}
