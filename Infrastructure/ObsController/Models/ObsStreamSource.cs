/*
 * Controls one OBS instance for one camera over its websocket: connecting, switching scenes,
 * streaming, recording, and ending the process on Close. Statistics capture is a background loop
 * that polls OBS and publishes the result through MediatR. An optional end time schedules an
 * automatic StopStream in the background. Each background job has its own cancellation source,
 * which Close and Dispose cancel. The other calls go through the same websocket client, so they
 * need a successful Connect first. The library's calls block, so each runs on Task.Run.
 */
using System.Diagnostics;
using System.Globalization;
using Application.Common.Interfaces;
using Domain.Constants;
using Domain.Entities;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using OBSWebsocketDotNet;

namespace Infrastructure.ObsController.Models;

/// <summary>
/// One camera of a broadcast, served by one OBS instance that is reached over its websocket.
/// </summary>
public class ObsStreamSource : ObsStreamBase, IDisposable
{
    /// <summary>How often statistics are captured.</summary>
    public static readonly TimeSpan StatisticsInterval = TimeSpan.FromSeconds(5);

    private readonly ILogger<ObsStreamSource> logger;
    private readonly IMediator mediator;
    private readonly IOvpApiService ovpApiService;
    private readonly OBSWebsocket obs = new();
    /// <summary>
    /// StopStatisticsCapture cancels this source and awaits statisticsTask; the completed-task
    /// default lets it be called before any capture started.
    /// </summary>
    private CancellationTokenSource? statistics;
    private Task statisticsTask = Task.CompletedTask;
    /// <summary>
    /// Cancels the pending end-time stop; StartStream sets it, and StopStream, Close and Dispose
    /// cancel it.
    /// </summary>
    private CancellationTokenSource? autoStop;

    public ObsStreamSource(ILogger<ObsStreamSource> logger, IMediator mediator, IOvpApiService ovpApiService)
    {
        this.logger = logger;
        this.mediator = mediator;
        this.ovpApiService = ovpApiService;
    }

    public string WebsocketUri { get; set; } = string.Empty;

    /// <summary>The password of the websocket, when OBS asks for one.</summary>
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Set from outside; Close ends the process with this id.
    /// </summary>
    public int ProcessId { get; set; }

    /// <summary>Connects to OBS, trying up to maxRetries times; false when no attempt succeeded.</summary>
    public async Task<bool> Connect(int maxRetries, int retryDelaySeconds)
    {
        // At least one attempt, even when maxRetries is zero or negative; e.g. maxRetries 3 and
        // delay 5 try three times with two 5-second pauses, each attempt capped at 15 seconds.
        var attempts = Math.Max(1, maxRetries);
        for (var attempt = 1; attempt <= attempts; attempt++)
        {
            try
            {
                // On timeout WaitAsync throws and the attempt counts as failed, while the connect
                // call itself keeps running.
                await Task.Run(() => new ObsConnector(obs).ConnectAsync(WebsocketUri, Password)).WaitAsync(TimeSpan.FromSeconds(15));
                logger.LogInformation("Connected to OBS of {Name} at {Uri}", Name, WebsocketUri);
                return true;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Connecting to OBS of {Name} at {Uri}, attempt {Attempt} of {Attempts}, failed", Name, WebsocketUri, attempt, attempts);
                if (attempt < attempts)
                {
                    await Task.Delay(TimeSpan.FromSeconds(retryDelaySeconds));
                }
            }
        }

        return false;
    }

    /// <summary>Publishes a BroadcastStatusEvent every StatisticsInterval until stopped.</summary>
    public void StartStatisticsCapture(CancellationToken cancellationToken)
    {
        // Linked to the caller's token, so cancelling either that token or this source ends the
        // loop.
        statistics = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var token = statistics.Token;
        statisticsTask = Task.Run(async () =>
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // A cancellation during the publish or the wait breaks out of the loop.
                    await mediator.Publish(new BroadcastStatusEvent(CaptureStatistics()), token);
                    await Task.Delay(StatisticsInterval, token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Statistics of {Name} could not be captured", Name);
                    // After a failed capture the loop waits the same interval; the continuation
                    // swallows that wait's cancellation, so the while check then ends the loop.
                    await Task.Delay(StatisticsInterval, token).ContinueWith(_ => { });
                }
            }
        });
    }

    public async Task StopStatisticsCapture()
    {
        statistics?.Cancel();
        // Awaiting ensures no publish is running once this returns; the loop catches its own
        // cancellation, so the await does not throw for it.
        await statisticsTask;
    }

    public Task SetScene(string sceneName)
    {
        logger.LogInformation("OBS of {Name}: scene {Scene}", Name, sceneName);
        // Errors of the websocket call surface through the returned task.
        return Task.Run(() => obs.SetCurrentProgramScene(sceneName));
    }

    /// <summary>Starts streaming; with maxTime, the stream stops by itself then.</summary>
    public async Task StartStream(DateTime? maxTime, CancellationToken cancellationToken)
    {
        logger.LogInformation("OBS of {Name}: start streaming{Until}", Name, maxTime is null ? "" : $" until {maxTime:HH:mm:ss}");
        await Task.Run(() => obs.StartStream());
        // E.g. maxTime 14:00 at 13:30 waits 30 minutes, then calls StopStream; a time already past
        // stops at once. A cancelled wait leaves the task cancelled, not faulted, so the
        // continuation logs nothing.
        if (maxTime is { } until)
        {
            autoStop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = autoStop.Token;
            _ = Task.Run(async () =>
            {
                var wait = until - DateTime.Now;
                await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, token);
                logger.LogInformation("OBS of {Name}: the stream reached its end time", Name);
                await StopStream();
            }, token).ContinueWith(t => logger.LogError(t.Exception, "OBS of {Name}: the stream did not stop at its end time", Name), TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public Task StopStream()
    {
        // Cancelling the pending end-time stop keeps a manual stop from being followed by a second
        // one.
        autoStop?.Cancel();
        logger.LogInformation("OBS of {Name}: stop streaming", Name);
        return Task.Run(() => obs.StopStream());
    }

    public Task StartRecording()
    {
        logger.LogInformation("OBS of {Name}: start recording", Name);
        return Task.Run(() => obs.StartRecord());
    }

    public Task StopRecording()
    {
        logger.LogInformation("OBS of {Name}: stop recording", Name);
        return Task.Run(() => obs.StopRecord());
    }

    /// <summary>Disconnects and ends the OBS process.</summary>
    public async Task Close()
    {
        // Statistics stop first so no capture runs against the closing connection, then the
        // pending stop is cancelled, then the websocket is closed.
        await StopStatisticsCapture();
        autoStop?.Cancel();
        obs.Disconnect();
        try
        {
            // If no process has this id, GetProcessById throws ArgumentException, which is caught
            // below and reported as already ended.
            using var process = Process.GetProcessById(ProcessId);
            // OBS closes on its main window's close; a process without a window is ended.
            if (!process.CloseMainWindow() || !process.WaitForExit(10000))
            {
                // The process gets 10 seconds to exit after the close request; if it has no window
                // or exits too slowly, it is killed.
                process.Kill();
            }

            logger.LogInformation("OBS of {Name} (process {ProcessId}) closed", Name, ProcessId);
        }
        catch (ArgumentException)
        {
            logger.LogInformation("OBS of {Name} (process {ProcessId}) had already ended", Name, ProcessId);
        }
    }

    private StreamStatistics CaptureStatistics()
    {
        // Five websocket calls run one after another; any failure throws to the loop, which logs
        // it and tries again after the interval.
        var stats = obs.GetStats();
        var version = obs.GetVersion();
        var stream = obs.GetStreamStatus();
        var scene = obs.GetCurrentProgramScene();
        // Keeps the first two parts of the version as a number; e.g. 30.1.2 gives 30.1. The
        // invariant culture reads the dot as the decimal point, and a version that does not parse
        // leaves 0.
        double.TryParse(string.Join(".", version.OBSVersion.Split('.').Take(2)), NumberStyles.Float, CultureInfo.InvariantCulture, out var displayVersion);
        // The identity fields come from ObsStreamBase; IsPaused is true when OBS shows the pause
        // scene.
        return new StreamStatistics
        {
            BroadcastId = BroadcastId,
            CategoryId = CategoryId,
            Name = Name,
            Pubpoint = Pubpoint,
            CameraId = CameraId,
            Application = new ApplicationStatistics
            {
                CpuUsage = stats.CpuUsage,
                MemoryUsage = stats.MemoryUsage,
                FPS = stats.ActiveFps,
                StudioVersion = version.OBSVersion,
                PluginVersion = version.PluginVersion,
                DisplayVersion = displayVersion,
            },
            Streaming = new StreamingStatistics
            {
                Duration = stream.Duration,
                BytesSent = stream.BytesSent,
                SkippedFrames = stream.SkippedFrames,
                TotalFrames = stream.TotalFrames,
                IsStreaming = stream.IsActive,
                IsPaused = scene == BroadcastStrings.BroadcastPauseScene,
                CurrentScene = scene,
            },
            Recording = new RecordingStatistics { IsRecording = obs.GetRecordStatus().IsRecording },
        };
    }

    /// <summary>
    /// Cancels both background jobs and disconnects, without waiting for them or ending the OBS
    /// process; Close does the full shutdown.
    /// </summary>
    public void Dispose()
    {
        statistics?.Cancel();
        autoStop?.Cancel();
        obs.Disconnect();
    }
}
