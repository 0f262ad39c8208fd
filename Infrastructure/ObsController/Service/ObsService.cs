/*
 * Starts or attaches to one OBS process per stream source and keeps a connected ObsStreamSource
 * for each in the shared StreamSources list. Broadcast-level commands then go to every source
 * whose BroadcastId matches. InitializeStreamSourcesAsync must run first for a broadcast, because
 * the scene, stream and recording methods only reach sources it added; CloseStreamSourcesAsync or
 * Dispose ends them. Connection settings come from an options monitor and are replaced on each
 * change. The scene, stream and recording commands each wait at most ten seconds for all their
 * sources and log, rather than throw, when that wait runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Constants;
using Domain.Entities;
using Infrastructure.ObsController.Helpers;
using Infrastructure.ObsController.Interfaces;
using Infrastructure.ObsController.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.ObsController.Service;

public class ObsService : IVideoStreamService, IDisposable
{
  /// <summary>
  /// Registration returned by OnChange; disposing it in Dispose stops further OptionsChanged
  /// callbacks.
  /// </summary>
  private readonly IDisposable optionsChangedListener;

  /// <summary>
  /// Replaced by OptionsChanged. It is read again for each source inside the initialize loop, so a
  /// change mid-loop applies to the remaining sources.
  /// </summary>
  private ConnectionOptions options;

  /// <summary>
  /// Holds sources of all broadcasts at once. An entry is added only after a successful connect and
  /// leaves through re-initialization, CloseStreamSourcesAsync or Dispose.
  /// </summary>
  public List<ObsStreamSource> StreamSources { get; set; } = new List<ObsStreamSource>();

  /// <summary>
  /// Makes Dispose(bool) do its work once; later calls return without touching StreamSources again.
  /// </summary>
  private bool disposedValue;

  private readonly IMediator mediator;

  private readonly ILogger<ObsService> logger;

  /// <summary>
  /// Handed to each ObsStreamSource this service creates, not used for this class's own logging.
  /// </summary>
  private readonly ILogger<ObsStreamSource> obsStreamSourceLogger;

  private readonly INetworkPortService networkPortService;

  private readonly IObsConfigurationService obsConfigurationService;

  private readonly IOvpApiService ovpApiService;

  public ObsService(IMediator mediator, IOptionsMonitor<ConnectionOptions> optionsMonitor, ILogger<ObsService> logger, ILogger<ObsStreamSource> obsStreamSourceLogger, INetworkPortService networkPortService, IObsConfigurationService obsConfigurationService, IOvpApiService ovpApiService)
  {
    this.mediator = mediator;
    this.logger = logger;
    this.obsStreamSourceLogger = obsStreamSourceLogger;
    this.networkPortService = networkPortService;
    this.obsConfigurationService = obsConfigurationService;
    this.ovpApiService = ovpApiService;
    // CurrentValue seeds options until the first change arrives through the callback.
    optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);
    options = optionsMonitor.CurrentValue;
  }

  /// <summary>
  /// Only the first element's Broadcast is checked for leftovers, so old entries are cleared for
  /// that one broadcast. An empty input or a null Broadcast on the first element skips cleanup.
  /// </summary>
  public async Task InitializeStreamSourcesAsync(IEnumerable<StreamSource> streamSources, CancellationToken cancellationToken)
  {
    // Enhanced cleanup: if any broadcasts already exist in StreamSources, clean them up first
    var broadcastId = streamSources.FirstOrDefault()?.Broadcast?.Id;
    if (broadcastId.HasValue)
    {
      var existingBroadcastSources = StreamSources.Where(s => s.BroadcastId == broadcastId.Value).ToList();
      if (existingBroadcastSources.Count != 0)
      {
        logger.LogWarning("Broadcast {BroadcastId} already has {Count} stream source(s) initialized. Cleaning up old entries before re-initializing.", broadcastId.Value, existingBroadcastSources.Count);
        // Statistics capture is stopped on every old source before any of them is closed, and the
        // entries are removed from the list only after both steps finish.
        await Task.WhenAll(existingBroadcastSources.Select(s => s.StopStatisticsCapture()));
        await Task.WhenAll(existingBroadcastSources.Select(s => s.Close()));
        StreamSources.RemoveAll(s => s.BroadcastId == broadcastId.Value);
        logger.LogInformation("Cleaned up {Count} old stream source(s) for broadcast {BroadcastId}", existingBroadcastSources.Count, broadcastId.Value);
      }
    }

    foreach (StreamSource streamSource in streamSources)
    {
      logger.LogDebug("Initialize stream source: {StreamSourceName} using {StreamSourceOBSFilename}", streamSource.Name, streamSource.OBSFilename);
      // Either throw here aborts the whole call; sources handled earlier in the loop stay in
      // StreamSources.
      if (streamSource.OBSFilename == null)
      {
        throw new System.Exception("OBSFilename is not set for the camera.");
      }

      if (!File.Exists(streamSource.OBSFilename))
      {
        throw new System.Exception("File " + streamSource.OBSFilename + " does not exist.");
      }

      // Each source has its own OBS instance, told apart only by its websocket port on the
      // loopback address.
      var websocketUri = $"ws://127.0.0.1:{streamSource.OBSPort}";

      // A one-second probe decides between starting a new OBS and attaching to one already
      // listening on that port.
      var isWSAvailable = await IsWebSocketAvailableAsync(websocketUri);
      int obsProcessId = -1;

      if (!isWSAvailable)
      {
        // The configuration is written before the process starts so the new OBS reads it; an OBS
        // that is already running keeps whatever configuration it has.
        await obsConfigurationService.WriteConfiguration(streamSource, cancellationToken);

        // The using disposes only the Process object, not the OBS process, which keeps running
        // after this block; its Id is copied out first.
        using var obsProcess = new Process
        {
          StartInfo =
              {
                WorkingDirectory = Path.GetDirectoryName(streamSource.OBSFilename),
                FileName = streamSource.OBSFilename,
                Arguments = options.Obs.StartupArguments,
                UseShellExecute = false,
              }
        };

        obsProcess.Start();
        // Only Windows knows when a process's window waits for input.
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
          obsProcess.WaitForInputIdle();
        }

        // Returns once OBS answers on the websocket URI, so Connect below has something to reach.
        await ObsHelper.WaitForOBSProcessAsync(obsProcess, websocketUri);

        logger.LogInformation("OBS process started: {ObsProcessId}", obsProcess.Id);
        obsProcessId = obsProcess.Id;
      }
      else
      {
        logger.LogWarning("Camera {StreamSourceName} is already running on port: {StreamSourceOBSPort}", streamSource.Name, streamSource.OBSPort);

        // -1 is the value that signals no process was found owning the port.
        obsProcessId = await networkPortService.GetProcessIdFromPort(streamSource.OBSPort);
        if (obsProcessId == -1)
        {
          throw new System.Exception("Failed to get process id from port.");
        }
      }

      // Broadcast and Camera are assumed non-null here; a null one throws and aborts the loop like
      // the checks above.
      var obsStreamSource = new ObsStreamSource(obsStreamSourceLogger, mediator, ovpApiService)
      {
        WebsocketUri = websocketUri,
        Password = options.Obs.WebsocketPassword,
        BroadcastId = streamSource.Broadcast!.Id,
        CategoryId = streamSource.Broadcast!.SectionId,
        ProcessId = obsProcessId,
        Name = streamSource.Name,
        Pubpoint = streamSource.Pubpoint,
        CameraId = streamSource.Camera!.Id
      };

      // A failed connect is logged, not thrown. The source is not added but released,
      // Initialized stays false, and the loop goes on. The exceptions above, by contrast, abort
      // the loop and keep the sources already added.
      if (await obsStreamSource.Connect(options.Obs.WebsocketMaxRetries, options.Obs.WebsocketRetryDelayInSeconds))
      {
        // Statistics capture starts only on a connected source and before it becomes visible in
        // StreamSources.
        obsStreamSource.StartStatisticsCapture(cancellationToken);
        StreamSources.Add(obsStreamSource);
        // Marks the caller's entity, so the caller can see which inputs ended up with a live
        // source.
        streamSource.Initialized = true;
        logger.LogInformation("Stream source {StreamSourceName} initialized.", streamSource.Name);
      }
      else
      {
        logger.LogError("Stream source {StreamSourceName} failed to initialize.", streamSource.Name);
        // An OBS started here is ended with its source, so no later run finds it without its
        // configuration; one that was already running is left to run.
        if (isWSAvailable)
        {
          obsStreamSource.Dispose();
        }
        else
        {
          await obsStreamSource.Close();
        }
      }
    }
  }

  /// <summary>
  /// The only command here that switches to the pause scene.
  /// </summary>
  public async Task PauseStreamAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting broadcast: {BroadcastId} as paused!", broadcastId);
    // The query is lazy and is enumerated once by Task.WhenAll; with no matching sources the wait
    // completes at once.
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.SetScene(BroadcastStrings.BroadcastPauseScene));

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      // WaitAsync only stops waiting; SetScene calls still running carry on. A cancel from the
      // caller's token also lands in the catch and is logged as a timeout. Any other exception
      // from a source propagates.
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting broadcast as paused: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task ResumeStreamAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting broadcast: {BroadcastId} as resumed!", broadcastId);
    // Sets the same live scene as GoLiveStreamAsync.
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.SetScene(BroadcastStrings.BroadcastLiveScene));

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting broadcast as resumed: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task GoLiveStreamAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting broadcast: {BroadcastId} as live!", broadcastId);
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.SetScene(BroadcastStrings.BroadcastLiveScene));

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting broadcast as live: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task StartRecordingAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting broadcast: {BroadcastId} as recording!", broadcastId);
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.StartRecording());

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting broadcast as recording: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task StartStreamAsync(int broadcastId, DateTime? maxTime, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting broadcast: {BroadcastId} as streaming!", broadcastId);
    // Each StartStream gets maxTime and the caller's token, not the ten-second linked token, so
    // the streams are not bounded by this wait.
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.StartStream(maxTime, cancellationToken));

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting broadcast as streaming: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task StopRecordingAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Stopping recording broadcast: {BroadcastId}", broadcastId);
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.StopRecording());

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Stopping recording broadcast: {BroadcastId} timed out.", broadcastId);
    }
  }

  public async Task StopStreamAsync(int broadcastId, CancellationToken cancellationToken)
  {
    logger.LogInformation("Stopping streamStatistics on broadcast: {BroadcastId}", broadcastId);
    // Statistics capture is stopped before the streams, and each step has its own ten-second
    // budget, so the call can take up to about twenty seconds.
    var statisticTask = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.StopStatisticsCapture());

    using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
    {
      cts.CancelAfter(TimeSpan.FromSeconds(10));

      try
      {
        await Task.WhenAll(statisticTask).WaitAsync(cts.Token);
      }
      catch (TaskCanceledException)
      {
        logger.LogWarning("Stopping streamStatistics on broadcast: {BroadcastId} timed out.", broadcastId);
      }
    }

    logger.LogInformation("Stopping stream on broadcast: {BroadcastId}", broadcastId);
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.StopStream());

    using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
    {
      cts.CancelAfter(TimeSpan.FromSeconds(10));

      try
      {
        await Task.WhenAll(tasks).WaitAsync(cts.Token);
      }
      catch (TaskCanceledException)
      {
        logger.LogWarning("Stopping stream on broadcast: {BroadcastId} timed out.", broadcastId);
      }
    }
  }

  public async Task CloseStreamSourcesAsync(int broadcastId, CancellationToken cancellationToken)
  {
    var broadcastStreamSourcesCount = StreamSources.Where(x => x.BroadcastId == broadcastId).Count();
    logger.LogInformation("Closing stream sources ({BroadcastStreamSourcesCount}) for broadcast: {BroadcastId}", broadcastStreamSourcesCount, broadcastId);
    // No timeout applies here; the call waits for every Close, then drops the broadcast's entries
    // from the list.
    await Task.WhenAll(StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.Close()));
    StreamSources.RemoveAll(x => x.BroadcastId == broadcastId);
  }

  /// <summary>
  /// Returns true only if a connection opens and closes within the timeout path. For example,
  /// nothing listening on the port makes ConnectAsync throw, which counts as false.
  /// </summary>
  public async Task<bool> IsWebSocketAvailableAsync(string uri, int timeoutMilliseconds = 1000)
  {
    logger.LogInformation("Check if OBS is already running: {URI}", uri);

    using ClientWebSocket webSocket = new ClientWebSocket();

    try
    {
      // The timeout bounds ConnectAsync only; CloseAsync below uses CancellationToken.None.
      using (CancellationTokenSource cts = new CancellationTokenSource(timeoutMilliseconds))
      {
        await webSocket.ConnectAsync(new Uri(uri), cts.Token);

        // A connect that returns without an Open state falls through to false.
        if (webSocket.State == WebSocketState.Open)
        {
          await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Checking connection", CancellationToken.None);
          return true;
        }
      }
    }
    catch (Exception)
    {
      // Every failure lands here, including a timeout, a refused connection or a malformed URI,
      // and counts as not available.
      logger.LogInformation("No OBS process found running on: {URI}", uri);
    }

    return false;
  }

  /// <summary>
  /// The options name is ignored; every change replaces the stored options.
  /// </summary>
  private void OptionsChanged(ConnectionOptions options, string name)
  {
    this.options = options;
  }

  protected virtual void Dispose(bool disposing)
  {
    if (!disposedValue)
    {
      if (disposing)
      {
        // Dispose all remaining stream sources
        logger.LogInformation("Disposing ObsService - cleaning up {Count} stream sources", StreamSources.Count);
        // Each source gets Dispose, not Close. A failure is logged and the loop goes on, so the
        // rest are still disposed before the list is cleared.
        foreach (var streamSource in StreamSources)
        {
          try
          {
            streamSource.Dispose();
          }
          catch (Exception ex)
          {
            logger.LogError(ex, "Error disposing stream source for pubpoint: {Pubpoint}", streamSource.Pubpoint);
          }
        }
        StreamSources.Clear();
        logger.LogInformation("All stream sources disposed");

        optionsChangedListener.Dispose();
      }

      // Set even when disposing is false, so a later explicit Dispose will not clean up the
      // sources.
      disposedValue = true;
    }
  }

  public void Dispose()
  {
    Dispose(disposing: true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Same fan-out and ten-second wait as the pause and live commands, but with a scene name chosen
  /// by the caller.
  /// </summary>
  public async Task ChangeSceneAsync(int broadcastId, string sceneName, CancellationToken cancellationToken)
  {
    logger.LogInformation("Setting scene for broadcast: {BroadcastId} as {SceneName}!", broadcastId, sceneName);
    var tasks = StreamSources.Where(x => x.BroadcastId == broadcastId).Select(s => s.SetScene(sceneName));

    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    cts.CancelAfter(TimeSpan.FromSeconds(10));

    try
    {
      await Task.WhenAll(tasks).WaitAsync(cts.Token);
    }
    catch (TaskCanceledException)
    {
      logger.LogWarning("Setting scene for broadcast: {BroadcastId} timed out.", broadcastId);
    }
  }
}
