/*
 * Runs start-up in five logged steps, in order: hub API, scheduler, internet access check, NDI
 * scanner, then the named pipe server. Each step is wrapped by Step. An exception inside a step is
 * logged with the step name filled into StartUpFailed, and the next step still runs. Within a
 * step, a failure skips the rest of that step. The pipe server's task is discarded rather than
 * awaited, so Handle returns while it runs.
 */
using Application.Common;
using Application.Common.Interfaces;
using Application.Common.Models;
using Application.Jobs;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Application.Startup;

/// <summary>
/// Starts the backend's background services once it is connected to the hub. A step that fails
/// is logged, and the others still run.
/// </summary>
public class ApplicationStartedEventHandler : INotificationHandler<ApplicationStartedEvent>
{
    /// <summary>Every minute, at second 0.</summary>
    public const string EveryMinute = "0 * * * * ?";

    private readonly IHubApiService hubApiService;
    private readonly ISchedulerService schedulerService;
    private readonly IInternetAccessService internetAccessService;
    private readonly INDICameraService ndiCameraService;
    private readonly INamedPipeServer namedPipeServer;
    private readonly IOptionsMonitor<ConnectionOptions> options;
    private readonly ILogger<ApplicationStartedEventHandler> logger;

    public ApplicationStartedEventHandler(IHubApiService hubApiService, ISchedulerService schedulerService, IInternetAccessService internetAccessService,
        INDICameraService ndiCameraService, INamedPipeServer namedPipeServer, IOptionsMonitor<ConnectionOptions> options, ILogger<ApplicationStartedEventHandler> logger)
    {
        this.hubApiService = hubApiService;
        this.schedulerService = schedulerService;
        this.internetAccessService = internetAccessService;
        this.ndiCameraService = ndiCameraService;
        this.namedPipeServer = namedPipeServer;
        this.options = options;
        this.logger = logger;
    }

    public async Task Handle(ApplicationStartedEvent notification, CancellationToken cancellationToken)
    {
        logger.LogInformation("ABS started as {Context}: starting background services", notification.ApplicationContext);

        await logger.Step(async () =>
        {
            // Customer info is refreshed before the version is reported; if the refresh throws,
            // the version is not reported.
            await hubApiService.RefreshCustomerInfoAsync(cancellationToken);
            await hubApiService.ReportAbsVersionAsync(cancellationToken);
        }, StartUpFailed, "hub API");

        await logger.Step(async () =>
        {
            // Initialize runs first; if it throws, none of the jobs below is scheduled.
            await schedulerService.Initialize(cancellationToken);
            // The four status jobs all fire at second 0 of every minute, for example 12:00:00,
            // then 12:01:00.
            await schedulerService.ScheduleJob<ComputerStatusJob>(EveryMinute, cancellationToken);
            await schedulerService.ScheduleJob<CameraStatusJob>(EveryMinute, cancellationToken);
            await schedulerService.ScheduleJob<OsVersionJob>(EveryMinute, cancellationToken);
            await schedulerService.ScheduleJob<SignalRHealthJob>(EveryMinute, cancellationToken);
            // CurrentValue is read once here, so the file cleaner setting in force at start-up
            // decides whether the job is scheduled. A later change does not schedule or unschedule
            // it from this handler.
            var fileCleaner = options.CurrentValue.FileCleaner;
            if (fileCleaner.Enabled)
            {
                await schedulerService.ScheduleJob<FileCleanerJob>(fileCleaner.Crontab, cancellationToken);
            }
        }, StartUpFailed, "scheduler");

        await logger.Step(() => internetAccessService.StartAsync(cancellationToken), StartUpFailed, "internet access check");
        await logger.Step(() => ndiCameraService.StartNetworkScanner(cancellationToken), StartUpFailed, "NDI network scanner");

        // The pipe server runs for the life of the process.
        _ = logger.Step(() => namedPipeServer.Start(), StartUpFailed, "named pipe server");
    }

    /// <summary>
    /// Takes one argument, the step name, which fills {Step}.
    /// </summary>
    private const string StartUpFailed = "Start-up of the {Step} failed";
}
