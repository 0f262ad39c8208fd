using Application.Common.Models;

namespace Application.Common.Interfaces;

/// <summary>
/// Connects the backend to the OVP hub, retrying as the settings say.
/// </summary>
public interface ISignalRService
{
    Task<ApplicationResult> ConnectAsync(CancellationToken cancellationToken = default);
}
