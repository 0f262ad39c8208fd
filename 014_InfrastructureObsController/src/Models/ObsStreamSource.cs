using Application.Common.Interfaces;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Infrastructure.ObsController.Models;

/// <summary>
/// One camera of a broadcast, served by one OBS instance that is reached over its websocket.
/// </summary>
public class ObsStreamSource : ObsStreamBase, IDisposable
{
    private readonly ILogger<ObsStreamSource> logger;
    private readonly IMediator mediator;
    private readonly IOvpApiService ovpApiService;

    public ObsStreamSource(ILogger<ObsStreamSource> logger, IMediator mediator, IOvpApiService ovpApiService)
    {
        this.logger = logger;
        this.mediator = mediator;
        this.ovpApiService = ovpApiService;
    }

    public string WebsocketUri { get; set; } = string.Empty;

    public int ProcessId { get; set; }

    public Task<bool> Connect(int maxRetries, int retryDelaySeconds) => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public void StartStatisticsCapture(CancellationToken cancellationToken) => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task StopStatisticsCapture() => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task SetScene(string sceneName) => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task StartStream(DateTime? maxTime, CancellationToken cancellationToken) => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task StopStream() => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task StartRecording() => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task StopRecording() => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public Task Close() => throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");

    public void Dispose()
    {
    }
}
