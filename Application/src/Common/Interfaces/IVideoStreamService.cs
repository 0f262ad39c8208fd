/*
 * Declares the operations that set up, run and tear down a broadcast's video mixer sources. The
 * sources come in as StreamSource entities, and each later call names the broadcast only by its
 * id. So an implementation has to keep track of the sources it was given for each id.
 */
using Domain.Entities;

namespace Application.Common.Interfaces;

/// <summary>
/// Drives the video mixer of each camera of a broadcast.
/// </summary>
public interface IVideoStreamService
{
    Task InitializeStreamSourcesAsync(IEnumerable<StreamSource> streamSources, CancellationToken cancellationToken);

    Task PauseStreamAsync(int broadcastId, CancellationToken cancellationToken);

    Task ResumeStreamAsync(int broadcastId, CancellationToken cancellationToken);

    Task GoLiveStreamAsync(int broadcastId, CancellationToken cancellationToken);

    Task StartRecordingAsync(int broadcastId, CancellationToken cancellationToken);

    Task StartStreamAsync(int broadcastId, DateTime? maxTime, CancellationToken cancellationToken);

    Task StopRecordingAsync(int broadcastId, CancellationToken cancellationToken);

    Task StopStreamAsync(int broadcastId, CancellationToken cancellationToken);

    Task CloseStreamSourcesAsync(int broadcastId, CancellationToken cancellationToken);

    Task ChangeSceneAsync(int broadcastId, string sceneName, CancellationToken cancellationToken);

    /// <summary>
    /// Callers that omit the timeout get 1000 milliseconds, that is, one second.
    /// </summary>
    Task<bool> IsWebSocketAvailableAsync(string uri, int timeoutMilliseconds = 1000);
}
