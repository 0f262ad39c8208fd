/*
 * Keeps one SignalR client connection to a backend hub, turns each message the hub pushes into a
 * MediatR command or event, and sends notifications, pong replies and stream states back through
 * the same hub proxy. ConnectAsync must run first. It builds the connection from the current
 * ConnectionOptions and an auth token, registers the connection event handlers and 17 hub message
 * handlers, then retries Start until it connects. Each message handler hands its work to
 * RunSafeBackgroundTask, which runs it on the thread pool under one shared cancellation source;
 * the handlers that fetch a broadcast first pass it through CanBeHandled's category and location
 * filter. Health counters and timestamps are updated by connection events and the connect loops
 * under healthMetricsLock, and read back by GetHealthStatus and LogHealthMetrics. Dispose cancels
 * the shared source, waits briefly for in-flight tasks, and then releases the connection, the
 * handler registrations and the options listener.
 */
using Application.Broadcasts.Commands;
using Application.Common.Exceptions;
using Application.Common.Interfaces;
using Application.Common.Models;
using Application.Monitor.Commands;
using Domain.Entities;
using Domain.Entities.Notifications;
using Domain.Entities.NDI;
using Domain.Events;
using MediatR;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.LegacyReceiver;

/// <inheritdoc cref="ISignalRReceiver" />
public class SignalRReceiver : ISignalRReceiver, IDisposable
{

    private readonly IAuthTokenService authTokenService;
    private readonly IMediator mediator;
    private readonly ILogger<SignalRReceiver> logger;
    private readonly IOvpApiService ovpApiService;
    /// <summary>
    /// Registration returned by IOptionsMonitor.OnChange. Holding it lets Dispose stop
    /// OptionsChanged from being called once the receiver is gone.
    /// </summary>
    private readonly IDisposable optionsChangedListener;
    /// <summary>
    /// Replaced as a whole by OptionsChanged. ConnectAsync reads it when building the connection,
    /// and CanBeHandled and the getPong handler read it on each message, so those two follow
    /// configuration changes without reconnecting.
    /// </summary>
    private ConnectionOptions options;

    /// <summary>
    /// Used only as a log tag. It shows "NOT_CONNECTED" until ConnectAsync has created the
    /// connection, and also while the connection has no id yet.
    /// </summary>
    private String ClientId => hubConnection?.ConnectionId ?? "NOT_CONNECTED";

    /// <summary>
    /// Null until ConnectAsync runs. The send methods and GetHealthStatus treat null as not
    /// connected, while StartConnection and Reconnect assume it has been set.
    /// </summary>
    private HubConnection? hubConnection;
    /// <summary>
    /// Gets the proxy.
    /// </summary>
    private IHubProxy? proxy;
    /// <summary>
    /// Fixed wait in milliseconds between failed attempts of the first connect in StartConnection.
    /// Reconnect does not use it and computes its own backoff.
    /// </summary>
    private readonly int reconnectDelay = 5000; // 5 seconds
    /// <summary>
    /// One source for the receiver's whole lifetime, cancelled only in Dispose. Its token goes to
    /// every mediator call, to Task.Run and to the retry delays, so cancelling it ends the connect
    /// loops and makes in-flight handlers stop with OperationCanceledException.
    /// </summary>
    private readonly CancellationTokenSource handlerCancellationTokenSource = new();

    /// <summary>
    /// Holds 1 while a reconnect cycle started by the Closed handler is running. StartConnection
    /// and Reconnect set it back to 0 once Start succeeds, so a close during that cycle does not
    /// start a second loop.
    /// </summary>
    private int isReconnecting = 0; // int for Interlocked.CompareExchange

    // Track active SignalR subscriptions for cleanup
    private readonly List<IDisposable> signalRSubscriptions = new();
    /// <summary>
    /// Guards signalRSubscriptions, which TrackSubscription adds to during ConnectAsync and which
    /// Dispose empties.
    /// </summary>
    private readonly Object subscriptionsLock = new();

    // Track disposal state
    private bool disposedValue = false;

    // Background task tracking to prevent fire-and-forget unhandled exceptions
    private readonly List<Task> backgroundTasks = new();
    /// <summary>
    /// Guards backgroundTasks, which RunSafeBackgroundTask, Dispose and GetHealthStatus touch from
    /// different threads.
    /// </summary>
    private readonly Object backgroundTasksLock = new();

    // Connection health monitoring
    private int consecutiveFailures = 0;
    /// <summary>
    /// Raised both by the library's Reconnecting event and once per Start attempt in Reconnect, so
    /// it counts attempts from either path.
    /// </summary>
    private int totalReconnectionAttempts = 0;
    /// <summary>
    /// This and totalMessagesFailed are bumped with Interlocked in RunSafeBackgroundTask, outside
    /// healthMetricsLock. GetHealthStatus reads both under that lock to build the error rate.
    /// </summary>
    private long totalMessagesReceived = 0;
    private long totalMessagesFailed = 0;
    /// <summary>
    /// DateTime.MinValue means no connection has succeeded yet, and GetHealthStatus turns it into
    /// TimeSpan.MaxValue. This timestamp and lastConnectionAttempt both use local time.
    /// </summary>
    private DateTime lastSuccessfulConnection = DateTime.MinValue;
    private DateTime lastConnectionAttempt = DateTime.MinValue;
    /// <summary>
    /// One lock covers consecutiveFailures, totalReconnectionAttempts and both timestamps, which
    /// connection events, connect loops and GetHealthStatus update or read from different threads.
    /// </summary>
    private readonly Object healthMetricsLock = new();

    /// <summary>
    /// Constructs a SignalRReceiver.
    /// </summary>
    public SignalRReceiver(
        IOptionsMonitor<ConnectionOptions> optionsMonitor,
        IAuthTokenService authTokenService,
        IMediator mediator,
        ILogger<SignalRReceiver> logger,
        IOvpApiService ovpApiService)
    {
        // Subscribe to the options change event
        optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);

        //set the initial options
        options = optionsMonitor.CurrentValue;
        this.authTokenService = authTokenService;
        this.mediator = mediator;
        this.logger = logger;
        this.ovpApiService = ovpApiService;

        // Count() here requires CategoryIds and LocationIds to be non-null when the receiver is
        // constructed.
        this.logger.LogDebug("SignalRReceiver initialized with {CategoryCount} categories and {LocationCount} locations", optionsMonitor.CurrentValue.CategoryIds.Count(), optionsMonitor.CurrentValue.LocationIds.Count());
    }

    /// <summary>
    /// Called by the options monitor whenever the configuration reloads; the name argument is
    /// ignored. It only replaces the stored options. The CategoryIds that ConnectAsync already
    /// placed in the connection query string stay unchanged on the live connection and its
    /// reconnects, while CanBeHandled and getPong use the new lists from their next message.
    /// </summary>
    private void OptionsChanged(ConnectionOptions options, string? name)
    {
        // The old counts are taken before the swap so the log can show, for example, Categories: 2
        // -> 3.
        var prevCount = this.options.CategoryIds.Count();
        var prevLocCount = this.options.LocationIds.Count();
        this.options = options;
        this.logger.LogInformation("SignalR: Configuration updated - Categories: {PrevCount} -> {NewCount}, Locations: {PrevLocCount} -> {NewLocCount}",
            prevCount, options.CategoryIds.Count(), prevLocCount, options.LocationIds.Count());
    }

    /// <summary>
    /// Connects to the OVP backend SignalR endpoint.
    /// </summary>
    /// <returns></returns>
    public async Task<ApplicationResult> ConnectAsync(CancellationToken cancellationToken)
    {
        // Validate that at least one category is configured
        if (options.CategoryIds == null || !options.CategoryIds.Any())
        {
            // Returns before fetching a token or creating any connection. hubConnection and proxy
            // therefore stay null, and the send methods keep reporting failure.
            logger.LogError("SignalR: Cannot start connection - at least one category must be configured in settings");
            return ApplicationResult.Failed();
        }

        logger.LogInformation("SignalR: Initializing connection to {Address} with hub {HubName} for {CategoryCount} categories",
            options.SignalR.Address, options.SignalR.HubName, options.CategoryIds.Count());

        // The caller's token governs only this token fetch. The connect loop that follows runs
        // under the receiver's own cancellation source.
        var token = await authTokenService.GetTokenAsync(cancellationToken);

        // The token and the watched categories travel as query string values of the connection,
        // with the categories joined by commas, so ids 3 and 7 become "3,7". The server sees only
        // the categories set at this moment.
        var queryString = new Dictionary<string, string>
        {
            { "Bearer", token },
            { "CategoryIds", String.Join(",", options.CategoryIds) }
        };

        // TraceLevels.StateChanges limits the client's own tracing to state transitions. The
        // timeout, taken in seconds from the options, bounds how long a transport connect may
        // take.
        hubConnection = new HubConnection(options.SignalR.Address, queryString)
        {
            TraceLevel = TraceLevels.StateChanges,
            TransportConnectTimeout = TimeSpan.FromSeconds(options.SignalR.TransportConnectTimeoutSeconds)
        };
        logger.LogDebug("SignalR: Hub connection created with transport timeout of {TimeoutSeconds}s", options.SignalR.TransportConnectTimeoutSeconds);

        // Create a hubProxy to get updates from the backend service
        proxy = hubConnection.CreateHubProxy(options.SignalR.HubName);

        // Runs when the connection closes. The CompareExchange lets only the first close start a
        // reconnect cycle; later closes are ignored while isReconnecting is 1.
        hubConnection.Closed += async () =>
        {
            // Use Interlocked.CompareExchange for thread-safe reconnection check
            if (Interlocked.CompareExchange(ref isReconnecting, 1, 0) == 0)
            {
                lock (healthMetricsLock)
                {
                    consecutiveFailures++;
                }
                logger.LogWarning("SignalR: [{ClientId}] Connection closed unexpectedly. Trying to reconnect...", ClientId);
                // The handler is an async lambda attached to a plain event, so nothing awaits
                // Reconnect. Its loop catches Start failures itself and returns only on success or
                // cancellation.
                await Reconnect();
            }
        };

        // Moving into Connected, whether from the first Start, a library reconnect or Reconnect,
        // refreshes the last-success time that GetHealthStatus uses.
        hubConnection.StateChanged += stateChanged =>
        {
            logger.LogInformation("SignalR: [{ClientId}] Connection state changed: {OldState} -> {NewState}", ClientId, stateChanged.OldState, stateChanged.NewState);

            // Update successful connection timestamp
            if (stateChanged.NewState == ConnectionState.Connected)
            {
                lock (healthMetricsLock)
                {
                    lastSuccessfulConnection = DateTime.Now;
                }
            }
        };

        // Only logs. It changes no counters and starts no reconnect.
        hubConnection.ConnectionSlow += () => logger.LogWarning("SignalR: [{ClientId}] Connection is slow. This may indicate network issues, server load, or blocking operations in message handlers. Consider investigating network quality and message processing performance.", ClientId);

        // Raised when the client's built-in reconnect logic starts. Each such start adds one to
        // the reconnect total, separately from the attempts Reconnect counts.
        hubConnection.Reconnecting += () =>
        {
            logger.LogInformation("SignalR: [{ClientId}] Connection is reconnecting..", ClientId);
            lock (healthMetricsLock)
            {
                totalReconnectionAttempts++;
            }
        };

        // A built-in reconnect that succeeds clears the failure streak, which moves
        // GetHealthStatus from degraded back to healthy.
        hubConnection.Reconnected += () =>
        {
            logger.LogInformation("SignalR: [{ClientId}] Connection successfully reconnected.", ClientId);
            lock (healthMetricsLock)
            {
                lastSuccessfulConnection = DateTime.Now;
                consecutiveFailures = 0; // Reset on successful reconnection
            }
        };

        // Each error adds to the failure streak, so a drop that raises Error and then Closed adds
        // two. Only a later successful connect resets the streak.
        hubConnection.Error += (error) =>
        {
            logger.LogError(error, "SignalR: [{ClientId}] Connection error occurred.", ClientId);
            lock (healthMetricsLock)
            {
                consecutiveFailures++;
            }
        };

        // These handlers respond to various events from the backend - START
        TrackSubscription(proxy.On<Int32>("startBroadcast", broadcastId =>
        {
            // Generate correlation ID for distributed tracing
            var correlationId = OperationContext.GenerateCorrelationId();

            // The hub callback returns at once, and the fetch and command run on the thread pool
            // through RunSafeBackgroundTask. The correlation id is made before that hand-off and
            // captured by the lambda, so the logs and downstream calls for this message share it.
            RunSafeBackgroundTask(async () =>
            {
                // Set correlation ID in async context for all downstream operations
                OperationContext.CorrelationId = correlationId;

                logger.LogInformation("SignalR: [{ClientId}] [{CorrelationId}] Processing startBroadcast for broadcast {BroadcastId}", ClientId, correlationId, broadcastId);

                // A BroadcastNotFoundException from this fetch is not caught here, unlike in the
                // stop, pause, resume and getState handlers. It reaches RunSafeBackgroundTask,
                // which logs it and counts the message as failed, and no clean-up command is sent.
                var broadcast = await ovpApiService.GetBroadcastByIdAsync(broadcastId, handlerCancellationTokenSource.Token);

                // Only a found broadcast that passes the category and location filter is started;
                // the two other branches only log.
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    var startCommand = new StartBroadcastCommand
                    {
                        Id = broadcastId,
                        Broadcast = broadcast
                    };
                    // Do the handling of the notification in a non fire and forget way
                    await mediator.Send(startCommand, handlerCancellationTokenSource.Token);
                    logger.LogInformation("SignalR: [{ClientId}] [{CorrelationId}] Successfully started broadcast {BroadcastId}", ClientId, correlationId, broadcastId);
                }
                else if (broadcast != null)
                {
                    logger.LogDebug("SignalR: [{ClientId}] [{CorrelationId}] Broadcast {BroadcastId} cannot be handled by this instance", ClientId, correlationId, broadcastId);
                }
                else
                {
                    logger.LogWarning("SignalR: [{ClientId}] [{CorrelationId}] Broadcast {BroadcastId} not found", ClientId, correlationId, broadcastId);
                }
            }, $"startBroadcast-{broadcastId}");
        }));

        // Same flow as startBroadcast, but without a correlation id. A null or filtered-out
        // broadcast is dropped silently; only a BroadcastNotFoundException leads to the clean-up
        // command.
        TrackSubscription(proxy.On<Int32>("stopBroadcast", broadcastId =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Processing stopBroadcast for broadcast {BroadcastId}", ClientId, broadcastId);
                try
                {
                    var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(broadcastId, handlerCancellationTokenSource.Token);

                    if (broadcast != null && await CanBeHandled(broadcast))
                    {
                        var stopCommand = new StopBroadcastCommand
                        { Id = broadcastId, Broadcast = broadcast };
                        // Do the handling of the notification in a non fire and forget way
                        await mediator.Send(stopCommand, handlerCancellationTokenSource.Token);
                    }
                }
                catch (BroadcastNotFoundException e)
                {
                    // No CanBeHandled check is possible here, so the clean-up command is sent for
                    // the id whatever the category and location filters are. If that send fails,
                    // RunSafeBackgroundTask catches the failure.
                    logger.LogError(e, "SignalR: [{ClientId}] Broadcast not found!", ClientId);

                    // Clean up the orphaned broadcast process to prevent memory leaks
                    var cleanUpCommand = new CleanUpBroadcastCommand
                    {
                        Id = broadcastId
                    };

                    // Do the handling of the notification in a non fire and forget way
                    await mediator.Send(cleanUpCommand, handlerCancellationTokenSource.Token);
                }
            }, $"stopBroadcast-{broadcastId}");
        }));

        // Combines startBroadcast's correlation id handling with stopBroadcast's not-found
        // clean-up.
        TrackSubscription(proxy.On<Int32>("pauseBroadcast", broadcastId =>
        {
            // Generate correlation ID for distributed tracing
            var correlationId = OperationContext.GenerateCorrelationId();

            RunSafeBackgroundTask(async () =>
            {
                // Set correlation ID in async context for all downstream operations
                OperationContext.CorrelationId = correlationId;

                logger.LogInformation("SignalR: [{ClientId}] [{CorrelationId}] Processing pauseBroadcast for broadcast {BroadcastId}", ClientId, correlationId, broadcastId);

                try
                {
                    var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(broadcastId, handlerCancellationTokenSource.Token);

                    if (broadcast != null && await CanBeHandled(broadcast))
                    {
                        var pauseCommand = new PauseBroadcastCommand
                        { Id = broadcastId, Broadcast = broadcast };
                        // Do the handling of the notification in a non fire and forget way
                        await mediator.Send(pauseCommand, handlerCancellationTokenSource.Token);
                        logger.LogInformation("SignalR: [{ClientId}] [{CorrelationId}] Successfully paused broadcast {BroadcastId}", ClientId, correlationId, broadcastId);
                    }
                }
                catch (BroadcastNotFoundException e)
                {
                    logger.LogError(e, "SignalR: [{ClientId}] [{CorrelationId}] Broadcast {BroadcastId} not found!", ClientId, correlationId, broadcastId);
                    // Clean up the orphaned broadcast process to prevent memory leaks
                    var cleanUpCommand = new CleanUpBroadcastCommand
                    {
                        Id = broadcastId
                    };

                    // Do the handling of the notification in a non fire and forget way
                    await mediator.Send(cleanUpCommand, handlerCancellationTokenSource.Token);
                }
            }, $"pauseBroadcast-{broadcastId}");
        }));

        // Follows the stopBroadcast pattern exactly, with ResumeBroadcastCommand and no
        // correlation id.
        TrackSubscription(proxy.On<Int32>("resumeBroadcast", broadcastId =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Processing resumeBroadcast for broadcast {BroadcastId}", ClientId, broadcastId);
                try
                {
                    var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(broadcastId, handlerCancellationTokenSource.Token);

                    if (broadcast != null && await CanBeHandled(broadcast))
                    {
                        var resumeCommand = new ResumeBroadcastCommand
                        { Id = broadcastId, Broadcast = broadcast };
                        // Do the handling of the notification in a non fire and forget way
                        await mediator.Send(resumeCommand, handlerCancellationTokenSource.Token);
                    }
                }
                catch (BroadcastNotFoundException e)
                {
                    logger.LogError(e, "SignalR: [{ClientId}] Broadcast not found!", ClientId);
                    // Clean up the orphaned broadcast process to prevent memory leaks
                    var cleanUpCommand = new CleanUpBroadcastCommand
                    {
                        Id = broadcastId
                    };

                    // Do the handling of the notification in a non fire and forget way
                    await mediator.Send(cleanUpCommand, handlerCancellationTokenSource.Token);
                }
            }, $"resumeBroadcast-{broadcastId}");
        }));

        // Only the id goes into GetStateCommand; the fetched broadcast serves only for the filter.
        // A broadcast that is not found triggers the same clean-up as stop, pause and resume.
        TrackSubscription(proxy.On<Int32>("getState", broadcastId =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Received getState command for broadcast {BroadcastId}", ClientId, broadcastId);
                try
                {
                    var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(broadcastId, handlerCancellationTokenSource.Token);
                    if (broadcast != null && await CanBeHandled(broadcast))
                    {
                        var getStateCommand = new GetStateCommand()
                        { BroadcastId = broadcastId };
                        await mediator.Send(getStateCommand, handlerCancellationTokenSource.Token);
                    }
                }
                catch (BroadcastNotFoundException)
                {
                    logger.LogError("SignalR: [{ClientId}] Broadcast {BroadcastId} not found!", ClientId, broadcastId);
                    // Clean up the orphaned broadcast process to prevent memory leaks
                    var cleanUpCommand = new CleanUpBroadcastCommand
                    {
                        Id = broadcastId
                    };

                    // Do the handling of the notification in a non fire and forget way
                    await mediator.Send(cleanUpCommand, handlerCancellationTokenSource.Token);
                }
            }, $"getState-{broadcastId}");
        }));
        // The two NDI command handlers fetch nothing and apply no category or location filter. The
        // payload is wrapped in an event and published to every registered notification handler.
        TrackSubscription(proxy.On<NDIPTZCommandEntity>("ndiPtzCommand", e => RunSafeBackgroundTask(async () =>
        {
            await mediator.Publish(new NDIPTZCommandEvent(e), handlerCancellationTokenSource.Token);
        }, "ndiPtzCommand")));

        TrackSubscription(proxy.On<NDIPresetCommandEntity>("ndiPresetCommand", e => RunSafeBackgroundTask(async () =>
        {
            await mediator.Publish(new NDIPresetCommandEvent(e), handlerCancellationTokenSource.Token);
        }, "ndiPresetCommand")));

        // Meeting, bookmark and speaker queue messages all carry a BroadcastId. Each handler
        // fetches that broadcast only to apply CanBeHandled, then publishes the raw payload
        // wrapped in its event. A not-found exception here is left to RunSafeBackgroundTask.
        TrackSubscription(proxy.On<OvpMeetingStarted>("meetingStarted", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new MeetingStartedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"meetingStarted-{e.BroadcastId}");
        }));

        TrackSubscription(proxy.On<OvpMeetingEnded>("meetingEnded", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new MeetingEndedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"meetingEnded-{e.BroadcastId}");
        }));

        TrackSubscription(proxy.On<OvpBookmarkStarted>("bookmarkStarted", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new BookmarkStartedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"bookmarkStarted-{e.BroadcastId}");
        }));

        // The hub method name bookmarkStopped maps to the OvpBookmarkEnded payload and
        // BookmarkEndedEvent. speakerQueueStopped below pairs the same way with the Ended types.
        TrackSubscription(proxy.On<OvpBookmarkEnded>("bookmarkStopped", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new BookmarkEndedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"bookmarkStopped-{e.BroadcastId}");
        }));

        TrackSubscription(proxy.On<OvpSpeakerQueueStarted>("speakerQueueStarted", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new SpeakerQueueStartedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"speakerQueueStarted-{e.BroadcastId}");
        }));

        TrackSubscription(proxy.On<OvpSpeakerQueueEnded>("speakerQueueStopped", e =>
        {
            RunSafeBackgroundTask(async () =>
            {
                var broadcast = await this.ovpApiService.GetBroadcastByIdAsync(e.BroadcastId, handlerCancellationTokenSource.Token);
                if (broadcast != null && await CanBeHandled(broadcast))
                {
                    await mediator.Publish(new SpeakerQueueEndedEvent(e), handlerCancellationTokenSource.Token);
                }
            }, $"speakerQueueStopped-{e.BroadcastId}");
        }));

        // The hub pings by category id. The pong command is sent only if that id is in the
        // categories configured right now, so a category removed by OptionsChanged stops answering
        // without a reconnect.
        TrackSubscription(proxy.On<Int32>("getPong", categoryId =>
        {
            RunSafeBackgroundTask(async () =>
            {
                // Contains alone already yields false for an empty list, so Any() only skips the
                // scan.
                if (this.options.CategoryIds.Any() && this.options.CategoryIds.Contains(categoryId))
                {
                    var pongCommand = new PongCommand()
                    { CategoryId = categoryId };
                    await mediator.Send(pongCommand, handlerCancellationTokenSource.Token);
                }
            }, $"getPong-{categoryId}");
        }));

        // Scene changes are not filtered by category or location. The scene name also goes into
        // the operation name, so it appears in RunSafeBackgroundTask's logs.
        TrackSubscription(proxy.On<String>("changeScene", scene =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Changing scene to {Scene}", ClientId, scene);

                var sceneChange = new Domain.Entities.SceneChange { SceneName = scene };

                await mediator.Publish(new SceneChangingEvent(sceneChange), handlerCancellationTokenSource.Token);
            }, $"changeScene-{scene}");
        }));

        // The five hub arguments bind by position to broadcast id, camera URI, camera preset,
        // microphone controller URI and microphone id, so their order must match what the server
        // sends. No broadcast is fetched and no filter is applied.
        TrackSubscription(proxy.On<Int32, String, String, String, String>("activateSeat", (broadcastId, cameraUri, cameraPreset, microphoneControllerUri, microphoneId) =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Activating seat with Camera URI: {CameraUri}, Camera Preset: {CameraPreset}, Microphone Controller URI: {MicrophoneControllerUri}, Microphone ID: {MicrophoneId}", ClientId, cameraUri, cameraPreset, microphoneControllerUri, microphoneId);

                await mediator.Publish(new SeatActivatedEvent()
                {
                    BroadcastId = broadcastId,
                    CameraPreset = cameraPreset,
                    CameraUri = cameraUri,
                    MicrophoneControllerUri = microphoneControllerUri,
                    MicrophoneId = microphoneId
                }, handlerCancellationTokenSource.Token);
            }, $"activateSeat-{broadcastId}");
        }));

        // Same arguments and binding as activateSeat, published as SeatDeactivatedEvent.
        TrackSubscription(proxy.On<Int32, String, String, String, String>("deactivateSeat", (broadcastId, cameraUri, cameraPreset, microphoneControllerUri, microphoneId) =>
        {
            RunSafeBackgroundTask(async () =>
            {
                logger.LogInformation("SignalR: [{ClientId}] Deactivating seat with Camera URI: {CameraUri}, Camera Preset: {CameraPreset}, Microphone Controller URI: {MicrophoneControllerUri}, Microphone ID: {MicrophoneId}", ClientId, cameraUri, cameraPreset, microphoneControllerUri, microphoneId);
                await mediator.Publish(new SeatDeactivatedEvent()
                {
                    BroadcastId = broadcastId,
                    CameraPreset = cameraPreset,
                    CameraUri = cameraUri,
                    MicrophoneControllerUri = microphoneControllerUri,
                    MicrophoneId = microphoneId
                }, handlerCancellationTokenSource.Token);
            }, $"deactivateSeat-{broadcastId}");
        }));

        // These handlers respond to various events from the backend - END
        await StartConnection();

        // Every On registration is tracked, so after one ConnectAsync call the count is 17. This
        // log runs only once StartConnection has returned.
        logger.LogInformation("SignalR: Connection initialization completed. Subscribed to {SubscriptionCount} event types", signalRSubscriptions.Count);
        return ApplicationResult.Success;
    }

    /// <summary>
    /// A pure filter that returns an already completed task, so callers can await it without any
    /// I/O.
    /// </summary>
    private Task<Boolean> CanBeHandled(Broadcast broadcast)
    {
        Boolean response;
        // Checked first: with no filters at all, every broadcast is accepted. ConnectAsync refuses
        // an empty category list, but OptionsChanged can later install one.
        if (!options.CategoryIds.Any() && !options.LocationIds.Any())
        {
            logger.LogDebug("SignalR: No category/location filters set - all broadcasts can be handled.");
            response = true;
        }
        else
        {
            // Once any list is set, the broadcast's SectionId must be in CategoryIds. If only
            // locations are configured, this is false and every broadcast is refused.
            Boolean partOfWatchedCategories = options.CategoryIds.Contains(broadcast.SectionId);
            // An empty location list accepts any broadcast. Otherwise the broadcast must have a
            // LocationId and that id must be listed, so a broadcast with no location is refused.
            Boolean partOfWatchedLocations = options.LocationIds.Any() is false
                                             || (broadcast.LocationId.HasValue && options.LocationIds.Contains(broadcast.LocationId.Value));
            logger.LogDebug("SignalR: Broadcast {BroadcastId} is part of watched categories: {PartOfWatchedCategories} and watched locations: {PartOfWatchedLocations}", broadcast.Id, partOfWatchedCategories, partOfWatchedLocations);
            // Example with categories {3} and locations {10}: SectionId 3 with LocationId 10
            // passes, and SectionId 3 with LocationId null fails. With locations empty, the same
            // null-location broadcast passes.
            response = partOfWatchedCategories && partOfWatchedLocations;
        }

        logger.LogDebug("SignalR: Can broadcast {BroadcastId} be handled at this category/location combination: {Response}", broadcast.Id, response);
        return Task.FromResult(response);
    }

    /// <summary>
    /// Sends notification to backend.
    /// </summary>
    /// <returns></returns>
    public async Task<ApplicationResult> SendNotificationAsync(Int32 categoryId, String notification, String message, CancellationToken cancellationToken)
    {
        // Check if disposed
        if (disposedValue)
        {
            logger.LogWarning("SignalR: Cannot send notification - SignalRReceiver is disposed.");
            return ApplicationResult.Failed();
        }

        // Check if proxy is initialized
        if (proxy == null)
        {
            logger.LogWarning("SignalR: Cannot send notification - proxy is not initialized.");
            return ApplicationResult.Failed();
        }

        // Check if hubConnection is connected
        if (hubConnection == null || hubConnection.State != ConnectionState.Connected)
        {
            logger.LogWarning("SignalR: Cannot send notification - not connected to SignalR server. State: {State}", hubConnection?.State.ToString() ?? "null");
            return ApplicationResult.Failed();
        }

        // The disposed, proxy and state checks above are a snapshot. The connection can still drop
        // between them and Invoke, which the catch below handles.
        try
        {
            // Calls the server hub method notification with three arguments. Any exception from
            // the invoke, including a drop mid-call, is logged and turned into Failed rather than
            // thrown to the caller.
            await proxy.Invoke("notification", categoryId, notification, message);
            logger.LogDebug("SignalR: Sent notification for category {CategoryId}: {Notification} - {Message}", categoryId, notification, message);
            return ApplicationResult.Success;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "SignalR: Failed to send notification.");
            return ApplicationResult.Failed();
        }
    }

    /// <summary>
    /// Sends pong response to backend.
    /// </summary>
    /// <returns></returns>
    public async Task<ApplicationResult> SendPongResponseAsync(Int32 categoryId, CancellationToken cancellationToken)
    {
        // Check if disposed
        if (disposedValue)
        {
            logger.LogWarning("SignalR: Cannot send pong - SignalRReceiver is disposed.");
            return ApplicationResult.Failed();
        }

        // Check if proxy is initialized
        if (proxy == null)
        {
            logger.LogWarning("SignalR: Cannot send pong - proxy is not initialized.");
            return ApplicationResult.Failed();
        }

        // Check if hubConnection is connected
        if (hubConnection == null || hubConnection.State != ConnectionState.Connected)
        {
            logger.LogWarning("SignalR: Cannot send pong - not connected to SignalR server. State: {State}", hubConnection?.State.ToString() ?? "null");
            return ApplicationResult.Failed();
        }

        try
        {
            // The reply to the backend's getPong; the category id is the only argument. Guards and
            // error handling are the same as in SendNotificationAsync.
            await proxy.Invoke("pong", categoryId);
            logger.LogDebug("SignalR: Sent pong response for category {CategoryId}", categoryId);
            return ApplicationResult.Success;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "SignalR: Failed to send pong response.");
            return ApplicationResult.Failed();
        }
    }

    /// <summary>
    /// Sends stream state to backend.
    /// </summary>
    /// <returns></returns>
    public async Task<ApplicationResult> SendStreamStateAsync(Int32 categoryId, Int32 broadcastId, StreamState state, CancellationToken cancellationToken)
    {
        // Check if disposed
        if (disposedValue)
        {
            logger.LogWarning("SignalR: Cannot send stream state - SignalRReceiver is disposed.");
            return ApplicationResult.Failed();
        }

        // Check if proxy is initialized
        if (proxy == null)
        {
            logger.LogWarning("SignalR: Cannot send stream state - proxy is not initialized.");
            return ApplicationResult.Failed();
        }

        // Check if hubConnection is connected
        if (hubConnection == null || hubConnection.State != ConnectionState.Connected)
        {
            logger.LogWarning("SignalR: Cannot send stream state - not connected to SignalR server. State: {State}", hubConnection?.State.ToString() ?? "null");
            return ApplicationResult.Failed();
        }

        try
        {
            // Only the BroadcastState member of the StreamState reaches the server, as the third
            // argument of currentState.
            await proxy.Invoke("currentState", categoryId, broadcastId, state.BroadcastState);
            logger.LogDebug("SignalR: Sent stream state for broadcast {BroadcastId} [{CategoryId}]: {BroadcastState}", broadcastId, categoryId, state.BroadcastState);
            return ApplicationResult.Success;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "SignalR: Failed to send stream state.");
            return ApplicationResult.Failed();
        }
    }

    /// <summary>
    /// First connect for ConnectAsync. It retries Start every reconnectDelay until Start succeeds,
    /// the receiver is disposed or its source is cancelled, and it never throws to the caller.
    /// </summary>
    private async Task StartConnection()
    {
        // Checked before every attempt, so a cancellation that lands while Start is running ends
        // the loop once that attempt fails.
        while (!disposedValue && handlerCancellationTokenSource != null && !handlerCancellationTokenSource.Token.IsCancellationRequested)
        {
            try
            {
                // Track connection attempt
                lock (healthMetricsLock)
                {
                    lastConnectionAttempt = DateTime.Now;
                }

                // The connection exists here because ConnectAsync created it just before calling
                // this method.
                await hubConnection!.Start();

                // Connection successful - update metrics
                lock (healthMetricsLock)
                {
                    lastSuccessfulConnection = DateTime.Now;
                    consecutiveFailures = 0;
                }

                logger.LogInformation("SignalR: [{ClientId}] Connected to the server.", ClientId);
                // Reset the reconnect flag after successful connection
                Interlocked.Exchange(ref isReconnecting, 0);
                // Success clears the failure streak and also resets isReconnecting, although the
                // first connect never set it.
                return;
            }
            catch (Exception ex)
            {
                lock (healthMetricsLock)
                {
                    consecutiveFailures++;
                }

                // Integer division turns 5000 ms into 5. The result is used only for the log
                // message.
                var seconds = reconnectDelay / 1000;
                logger.LogError(ex, "SignalR: [{ClientId}] Failed to connect - retrying in {Seconds} seconds..", ClientId, seconds);
                try
                {
                    // Cancellation during the wait ends the loop. A cancellation that lands
                    // between attempts is caught by the loop condition instead.
                    await Task.Delay(reconnectDelay, handlerCancellationTokenSource?.Token ?? CancellationToken.None); // Wait for the specified delay before retrying
                }
                catch (OperationCanceledException)
                {
                    logger.LogInformation("SignalR: [{ClientId}] Connection cancelled during startup.", ClientId);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reconnect cycle started only by the Closed handler. It calls Start again on the same
    /// connection object, so the handlers, query string and hub proxy from ConnectAsync are reused.
    /// </summary>
    private async Task Reconnect()
    {
        // Local, so every new cycle starts again at the 5 s step.
        int attemptCount = 0;
        while (!disposedValue && handlerCancellationTokenSource != null && !handlerCancellationTokenSource.Token.IsCancellationRequested)
        {
            try
            {
                // Track reconnection attempt
                lock (healthMetricsLock)
                {
                    lastConnectionAttempt = DateTime.Now;
                    // Counts each manual Start attempt, on top of the counts from the library's
                    // Reconnecting event.
                    totalReconnectionAttempts++;
                }

                attemptCount++;
                await hubConnection!.Start();

                // Connection successful - update metrics
                lock (healthMetricsLock)
                {
                    lastSuccessfulConnection = DateTime.Now;
                    consecutiveFailures = 0;
                }

                logger.LogInformation("SignalR: [{ClientId}] Reconnected to the server after {Attempts} attempts.", ClientId, attemptCount);
                // Reset the reconnect flag after successful reconnection
                Interlocked.Exchange(ref isReconnecting, 0);
                return;
            }
            catch (Exception ex)
            {
                lock (healthMetricsLock)
                {
                    consecutiveFailures++;
                }

                // Exponential backoff: 5s, 10s, 20s, 40s, 60s, 60s, ...
                var backoffSeconds = Math.Min(5 * Math.Pow(2, Math.Min(attemptCount - 1, 4)), 60);
                // Trace: after attempt 1 fails the wait is 5 s; after attempt 3 it is 5 × 2^2 = 20
                // s; from attempt 5 the exponent is capped at 4, and the resulting 80 s is clamped
                // to 60 s.
                logger.LogError(ex, "SignalR: [{ClientId}] Reconnection attempt {Attempt} failed. Retrying in: {Seconds} seconds..", ClientId, attemptCount, backoffSeconds);
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(backoffSeconds), handlerCancellationTokenSource?.Token ?? CancellationToken.None);
                }
                catch (OperationCanceledException)
                {
                    logger.LogInformation("SignalR: [{ClientId}] Reconnection cancelled during shutdown.", ClientId);
                    // On cancellation isReconnecting stays 1, so a Closed event after this point
                    // starts no new cycle.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Dispose pattern implementation to properly clean up resources and event handlers.
    /// </summary>
    protected virtual void Dispose(Boolean disposing)
    {
        // The guard makes repeated Dispose calls do nothing. disposedValue is set only at the end,
        // so the send methods and RunSafeBackgroundTask still pass their disposed checks while the
        // steps below run.
        if (!disposedValue)
        {
            if (disposing)
            {
                logger.LogInformation("SignalR: Disposing SignalRReceiver...");

                // Cancel all ongoing operations
                try
                {
                    // Cancelling first stops the connect loops' delays and tells in-flight
                    // handlers to stop before anything they use is released.
                    handlerCancellationTokenSource?.Cancel();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Error cancelling handler tasks during disposal.");
                }

                // Wait for background tasks to complete (with timeout)
                try
                {
                    Task[] tasksToWait;
                    lock (backgroundTasksLock)
                    {
                        // Unfinished tasks are copied out under the lock, so the wait happens
                        // outside it and RunSafeBackgroundTask is not blocked meanwhile.
                        tasksToWait = backgroundTasks.Where(t => t != null && !t.IsCompleted).ToArray();
                    }

                    if (tasksToWait.Length > 0)
                    {
                        logger.LogInformation("SignalR: Waiting for {Count} background tasks to complete...", tasksToWait.Length);
                        // WaitAll returns false after 5 s rather than throwing, and throws an
                        // AggregateException if a waited task ended cancelled or faulted. In both
                        // cases disposal goes on to the next step.
                        Task.WaitAll(tasksToWait, TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Some background tasks did not complete in time during disposal.");
                }

                // Dispose of the SignalR hub connection properly
                try
                {
                    // Each release step logs and swallows its own errors, so one failing step does
                    // not stop the ones after it.
                    hubConnection?.Dispose();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Error disposing hub connection.");
                }

                // Unsubscribe from all SignalR event handlers to prevent memory leaks
                try
                {
                    // Disposing each On registration detaches its handler from the hub proxy. Each
                    // one is tried separately, so one failure does not leave the rest attached.
                    lock (subscriptionsLock)
                    {
                        foreach (var subscription in signalRSubscriptions)
                        {
                            try
                            {
                                subscription?.Dispose();
                            }
                            catch (Exception ex)
                            {
                                logger.LogWarning(ex, "SignalR: Error disposing SignalR subscription.");
                            }
                        }
                        signalRSubscriptions.Clear();
                    }
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Error disposing SignalR subscriptions.");
                }

                try
                {
                    // Disposed only after the cancel and the wait, because in-flight handlers and
                    // Task.Run read its token until then.
                    handlerCancellationTokenSource?.Dispose();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Error disposing cancellation token source.");
                }

                // Dispose of options change subscription to prevent memory leak
                try
                {
                    // Released last, so OptionsChanged can still fire during disposal but not
                    // after it.
                    optionsChangedListener?.Dispose();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "SignalR: Error disposing options listener.");
                }

                logger.LogInformation("SignalR: SignalRReceiver disposed successfully.");
            }

            // Mark as disposed
            disposedValue = true;
        }
    }

    /// <summary>
    /// Public entry point: runs the full disposal, then calls SuppressFinalize as the standard
    /// dispose pattern requires.
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Safely runs a background task with proper exception handling and tracking.
    /// Prevents fire-and-forget from causing unhandled exceptions that could kill the process.
    /// </summary>
    /// <param name="action">The async action to execute</param>
    /// <param name="operationName">Name of the operation for logging</param>
    private void RunSafeBackgroundTask(Func<Task> action, String operationName)
    {
        // Messages that arrive after disposal has completed are logged and dropped, and they do
        // not count as received.
        if (disposedValue)
        {
            logger.LogWarning("SignalR: Attempted to run background task '{OperationName}' after disposal.", operationName);
            return;
        }

        // Track message received
        System.Threading.Interlocked.Increment(ref totalMessagesReceived);

        // Task.Run gets the shared token, so a message arriving after cancellation yields a task
        // in the Canceled state whose action never runs; such a task is not counted as failed.
        // Once the action has started, it must observe the token itself to stop early.
        var task = Task.Run(async () =>
        {
            var startTime = DateTime.Now;
            try
            {
                await action();

                // Track slow operations
                var elapsed = DateTime.Now - startTime;
                // Timing covers the whole action, fetch and mediator call included. A call taking
                // 6.2 s logs a warning with about 6200 ms, while one taking 4.9 s logs nothing.
                // Failed or cancelled actions are not timed.
                if (elapsed.TotalSeconds > 5)
                {
                    logger.LogWarning("SignalR: Background task '{OperationName}' took {Duration}ms to complete (slow performance detected).", operationName, elapsed.TotalMilliseconds);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation from the shared token is expected on shutdown. It is not counted as
                // a failure, so it does not raise the error rate.
                logger.LogDebug("SignalR: Background task '{OperationName}' was cancelled.", operationName);
                // Expected during shutdown, don't count as failure
            }
            catch (Exception ex)
            {
                // Every other exception is counted, logged and then swallowed, so a failing
                // handler neither ends the process nor stops later messages.
                System.Threading.Interlocked.Increment(ref totalMessagesFailed);
                logger.LogError(ex, "SignalR: Unhandled exception in background task '{OperationName}'. This exception was safely caught to prevent application crash.", operationName);
                // Don't rethrow - we want to prevent app crash
            }
        }, handlerCancellationTokenSource?.Token ?? CancellationToken.None);

        // Track the task
        lock (backgroundTasksLock)
        {
            // Tasks are kept only so Dispose can wait for them and GetHealthStatus can count the
            // running ones.
            backgroundTasks.Add(task);

            // Clean up completed tasks to prevent memory leak
            if (backgroundTasks.Count > 100)
            {
                // Pruning runs only once the list passes 100 entries, and it removes only finished
                // tasks. For example, 101 entries with 95 done shrink to 6, while 101
                // still-running tasks all stay and the check repeats on each add.
                backgroundTasks.RemoveAll(t => t.IsCompleted);
            }
        }
    }

    /// <summary>
    /// Tracks a SignalR subscription for proper cleanup during disposal.
    /// This prevents memory leaks by ensuring event handlers are unsubscribed.
    /// </summary>
    /// <param name="subscription">The subscription to track</param>
    private void TrackSubscription(IDisposable subscription)
    {
        // Adds under subscriptionsLock. ConnectAsync calls this once per hub method, so a second
        // ConnectAsync call adds a second set.
        if (subscription != null)
        {
            lock (subscriptionsLock)
            {
                signalRSubscriptions.Add(subscription);
            }
        }
    }

    /// <summary>
    /// Gets the current health status of the SignalR connection.
    /// Returns metrics useful for monitoring and diagnostics.
    /// </summary>
    public SignalRHealthStatus GetHealthStatus()
    {
        // Everything is read under healthMetricsLock so the counters and timestamps form one
        // consistent snapshot. The task list lock is taken inside it, and no code here takes the
        // two locks in the opposite order.
        lock (healthMetricsLock)
        {
            var isConnected = hubConnection != null && hubConnection.State == ConnectionState.Connected;
            var connectionState = hubConnection?.State.ToString() ?? "Not Initialized";
            // TimeSpan.MaxValue stands for never connected. LogHealthMetrics prints it as "Never"
            // and leaves it out of the five-minute warning. A live connection is a success now,
            // however long ago it was made.
            var timeSinceLastSuccess = isConnected
                ? TimeSpan.Zero
                : lastSuccessfulConnection == DateTime.MinValue
                ? TimeSpan.MaxValue // MaxValue indicates never connected
                : DateTime.Now - lastSuccessfulConnection;

            // Determine health status
            var isHealthy = isConnected && consecutiveFailures == 0;
            // Healthy and degraded both need a live connection and split on the failure streak: 0
            // failures is healthy, while 2 failures since the last success is degraded.
            var isDegraded = isConnected && consecutiveFailures > 0;
            // A live connection gives zero time since success, so this is true exactly when the
            // state is not Connected. Exactly one of the three flags is therefore true for any
            // state.
            var isUnhealthy = !isConnected || timeSinceLastSuccess > TimeSpan.FromMinutes(5);

            // Calculate error rate
            var errorRate = totalMessagesReceived > 0
                ? (double)totalMessagesFailed / totalMessagesReceived * 100
                : 0;

            // The list is counted under its own lock, as background tasks add to it.
            int activeBackgroundTasks;
            lock (backgroundTasksLock)
            {
                activeBackgroundTasks = backgroundTasks.Count(t => !t.IsCompleted);
            }

            // The error rate is a percentage: 3 failed out of 40 received gives 7.5. With nothing
            // received it is 0 rather than a division by zero. The values are copied into a new
            // object, so later changes do not affect a returned status.
            return new SignalRHealthStatus
            {
                IsConnected = isConnected,
                ConnectionState = connectionState,
                IsHealthy = isHealthy,
                IsDegraded = isDegraded,
                IsUnhealthy = isUnhealthy,
                LastSuccessfulConnection = lastSuccessfulConnection,
                LastConnectionAttempt = lastConnectionAttempt,
                TimeSinceLastSuccess = timeSinceLastSuccess,
                ConsecutiveFailures = consecutiveFailures,
                TotalReconnectionAttempts = totalReconnectionAttempts,
                TotalMessagesReceived = totalMessagesReceived,
                TotalMessagesFailed = totalMessagesFailed,
                ErrorRate = errorRate,
                ActiveBackgroundTasks = activeBackgroundTasks
            };
        }
    }

    /// <summary>
    /// Logs current health metrics. Useful for periodic health checks and monitoring.
    /// </summary>
    public void LogHealthMetrics()
    {
        // Takes one snapshot, so every figure logged below comes from the same moment.
        var status = GetHealthStatus();

        // Maps the flags to one label: connected with no failures is HEALTHY, connected with
        // failures is DEGRADED, and anything not connected falls through to UNHEALTHY.
        var healthStatus = status.IsHealthy ? "HEALTHY" : status.IsDegraded ? "DEGRADED" : "UNHEALTHY";

        // TimeSinceLastSuccess is printed in whole seconds, so 90.4 s becomes "90s".
        logger.LogInformation(
            "SignalR Health Check: Status={Status}, Connected={IsConnected}, State={ConnectionState}, " +
            "Messages={MessagesReceived}, Failed={MessagesFailed}, ErrorRate={ErrorRate:F2}%, " +
            "ConsecutiveFailures={ConsecutiveFailures}, TotalReconnections={TotalReconnections}, " +
            "ActiveTasks={ActiveTasks}, TimeSinceLastSuccess={TimeSinceLastSuccess}",
            healthStatus,
            status.IsConnected,
            status.ConnectionState,
            status.TotalMessagesReceived,
            status.TotalMessagesFailed,
            status.ErrorRate,
            status.ConsecutiveFailures,
            status.TotalReconnectionAttempts,
            status.ActiveBackgroundTasks,
            status.TimeSinceLastSuccess < TimeSpan.MaxValue ? $"{status.TimeSinceLastSuccess.TotalSeconds:F0}s" : "Never");

        // Warning if error rate is high
        if (status.ErrorRate > 10)
        {
            // Warns only above 10 %: 5 failed out of 40 is 12.5 % and warns, while 4 out of 40 is
            // exactly 10 % and does not.
            logger.LogWarning("SignalR: High error rate detected: {ErrorRate:F2}% ({Failed}/{Total} messages failed)",
                status.ErrorRate, status.TotalMessagesFailed, status.TotalMessagesReceived);
        }

        // Warning if connection has been down for more than 5 minutes
        if (status.TimeSinceLastSuccess > TimeSpan.FromMinutes(5) && status.TimeSinceLastSuccess < TimeSpan.MaxValue)
        {
            // A live connection reports zero, so this fires only when a connection that once
            // succeeded has now been down for over five minutes. TotalMinutes is logged unrounded,
            // for example 7.25.
            logger.LogWarning("SignalR: Connection has been down for {Minutes} minutes",
                status.TimeSinceLastSuccess.TotalMinutes);
        }
    }
}
