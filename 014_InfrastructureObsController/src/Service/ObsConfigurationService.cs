using Domain.Entities;
using Infrastructure.ObsController.Interfaces;

namespace Infrastructure.ObsController.Service;

/// <summary>
/// Writes the configuration of the portable OBS install of a camera before OBS starts.
/// </summary>
public class ObsConfigurationService : IObsConfigurationService
{
    public Task WriteConfiguration(StreamSource streamSource, CancellationToken cancellationToken)
    {
        throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");
    }
}
