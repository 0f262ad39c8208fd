/*
 * Stops two background services: the internet access check first, then the NDI scanner. Each stop
 * runs inside Step, so a failure of the first is logged and the second is still stopped.
 */
using Application.Common;
using Application.Common.Interfaces;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Application.Startup;

/// <summary>
/// Stops the internet access check and the NDI scanner when the backend stops.
/// </summary>
public class ApplicationStoppingEventHandler : INotificationHandler<ApplicationStoppingEvent>
{
    private readonly IInternetAccessService internetAccessService;
    private readonly INDICameraService ndiCameraService;
    private readonly ILogger<ApplicationStoppingEventHandler> logger;

    public ApplicationStoppingEventHandler(IInternetAccessService internetAccessService, INDICameraService ndiCameraService, ILogger<ApplicationStoppingEventHandler> logger)
    {
        this.internetAccessService = internetAccessService;
        this.ndiCameraService = ndiCameraService;
        this.logger = logger;
    }

    public async Task Handle(ApplicationStoppingEvent notification, CancellationToken cancellationToken)
    {
        logger.LogInformation("ABS is stopping: stopping background services");
        // These messages have no placeholders, so Step gets an empty argument list.
        await logger.Step(() => internetAccessService.StopAsync(cancellationToken), "Stopping the internet access check failed");
        await logger.Step(() => ndiCameraService.StopNetworkScanner(cancellationToken), "Stopping the NDI network scanner failed");
    }
}
