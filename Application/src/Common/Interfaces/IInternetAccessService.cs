namespace Application.Common.Interfaces;

/// <summary>
/// Checks at intervals that the OVP backend answers.
/// </summary>
public interface IInternetAccessService
{
    Task StartAsync(CancellationToken cancellationToken);

    Task StopAsync(CancellationToken cancellationToken);
}
