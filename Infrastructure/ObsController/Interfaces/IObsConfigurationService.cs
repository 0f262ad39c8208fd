using Domain.Entities;

namespace Infrastructure.ObsController.Interfaces;

/// <summary>
/// Writes the configuration an OBS instance needs to serve one camera.
/// </summary>
public interface IObsConfigurationService
{
    Task WriteConfiguration(StreamSource streamSource, CancellationToken cancellationToken);
}
