/*
 * First checks the category's time window. It then builds a StreamSource for each active camera,
 * initializes them and starts the stream, sending Starting and then Broadcasting with an event
 * published after each. Everything sits in one try block, so an exception from an API call,
 * VerifyCanStart or the stream service is logged, the broadcast's stream sources are closed and
 * Error is sent. Being outside the window sends Error without closing anything, because no source
 * has been built yet.
 */
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Entities.Legacy;
using Domain.Enums;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Application.Broadcasts.Commands;

/// <summary>
/// Starts a broadcast inside its category's allowed hours: one stream source per active camera,
/// streaming until the category's auto-stop time when it has one. A failure sends state Error
/// and leaves no stream source behind.
/// </summary>
public class StartBroadcastCommandHandler : IRequestHandler<StartBroadcastCommand>
{
    private readonly IOvpApiService ovpApiService;
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;
    private readonly ISignalRReceiver signalRReceiver;
    private readonly IMediator mediator;
    private readonly ILogger<StartBroadcastCommandHandler> logger;

    public StartBroadcastCommandHandler(IOvpApiService ovpApiService, IVideoStreamService videoStreamService, IStateService stateService,
        ISignalRReceiver signalRReceiver, IMediator mediator, ILogger<StartBroadcastCommandHandler> logger)
    {
        this.ovpApiService = ovpApiService;
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
        this.signalRReceiver = signalRReceiver;
        this.mediator = mediator;
        this.logger = logger;
    }

    public async Task Handle(StartBroadcastCommand request, CancellationToken cancellationToken)
    {
        var broadcast = request.Broadcast;
        try
        {
            // A missing configuration becomes a fresh model, so the window and auto-stop checks
            // below never see null.
            var configuration = await ovpApiService.GetCategoryConfigurationAsync(broadcast.SectionId, cancellationToken) ?? new ABSCategoryConfigurationModel();
            if (!IsAllowedNow(configuration))
            {
                logger.LogWarning("Broadcast {BroadcastId} may only start between {From} and {To}", broadcast.Id, configuration.BroadcastAllowedFrom, configuration.BroadcastAllowedTo);
                await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Error, cancellationToken);
                return;
            }

            // Runs before any state is sent. If it throws, the catch sends Error without Starting
            // ever having been sent.
            broadcast.VerifyCanStart();
            var customer = await ovpApiService.GetCustomerAsync(cancellationToken) ?? new Customer();
            var servers = await ovpApiService.GetServersAsync(cancellationToken);
            // ToList fixes the sources once. The Initialized check below then reads the same
            // objects that were handed to initialization, not newly projected ones.
            var streamSources = broadcast.Cameras.Where(c => c.Active).Select(c => new StreamSource(broadcast, c, customer, servers)).ToList();

            await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Starting, cancellationToken);
            await mediator.Publish(new BroadcastStartingEvent(broadcast), cancellationToken);
            await videoStreamService.InitializeStreamSourcesAsync(streamSources, cancellationToken);
            // One initialized source is enough to go on. With no active cameras the list is empty,
            // Any is false, and the broadcast fails here.
            if (!streamSources.Any(s => s.Initialized))
            {
                throw new InvalidOperationException($"No camera of broadcast {broadcast.Id} could be started.");
            }

            // Example: auto-stop enabled with 120 minutes and a start at 18:30 local time give a
            // maxTime of 20:30. With auto-stop disabled, null is passed.
            DateTime? maxTime = configuration.AutoStopEnabled ? DateTime.Now.AddMinutes(configuration.AutoStopMaxBroadcasDurationInMinutes) : null;
            await videoStreamService.StartStreamAsync(broadcast.Id, maxTime, cancellationToken);
            await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Broadcasting, cancellationToken);
            await mediator.Publish(new BroadcastStartedEvent(broadcast), cancellationToken);
            // The Until placeholder is empty when there is no limit, and otherwise reads like "
            // until 20:30".
            logger.LogInformation("Broadcast {BroadcastId} is live{Until}", broadcast.Id, maxTime is null ? "" : $" until {maxTime:HH:mm}");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Broadcast {BroadcastId} could not start", broadcast.Id);
            // Runs for every failure, including one after some sources were already initialized.
            await videoStreamService.CloseStreamSourcesAsync(broadcast.Id, cancellationToken);
            await signalRReceiver.SendState(stateService, broadcast, BroadcastState.Error, cancellationToken);
        }
    }

    /// <summary>Both bounds are times of day; a window whose start is after its end spans midnight.</summary>
    private static bool IsAllowedNow(ABSCategoryConfigurationModel configuration)
    {
        // Local time of day, so the window follows this machine's clock.
        var now = DateTime.Now.TimeOfDay;
        var from = configuration.BroadcastAllowedFrom;
        var to = configuration.BroadcastAllowedTo;
        if (from is { } start && to is { } end && start > end)
        {
            // Example: from 22:00 to 06:00 allows 23:15 and 05:00 but not 12:00. Both ends are
            // inclusive.
            return now >= start || now <= end;
        }

        // A null bound leaves that side open, so with both null any time passes. When from equals
        // to, only that exact time of day passes.
        return (from is null || now >= from) && (to is null || now <= to);
    }
}
