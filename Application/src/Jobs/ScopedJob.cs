using Application.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Quartz;

namespace Application.Jobs;

/// <summary>
/// A job that runs its service, resolved in a scope of its own.
/// </summary>
public abstract class ScopedJob<TService> : IJob where TService : notnull
{
    private readonly IServiceScopeFactory scopeFactory;

    protected ScopedJob(IServiceScopeFactory scopeFactory)
    {
        this.scopeFactory = scopeFactory;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        using var scope = scopeFactory.CreateScope();
        try
        {
            await Run(scope.ServiceProvider.GetRequiredService<TService>(), context.CancellationToken);
        }
        catch (Exception ex)
        {
            scope.ServiceProvider.GetRequiredService<ILoggerFactory>().CreateLogger(GetType()).LogError(ex, "Job {Job} failed", GetType().Name);
        }
    }

    protected abstract Task Run(TService service, CancellationToken cancellationToken);
}

/// <summary>Reports this computer's status while a broadcast is open.</summary>
public class ComputerStatusJob(IServiceScopeFactory scopeFactory) : ScopedJob<IComputerMonitorService>(scopeFactory)
{
    protected override Task Run(IComputerMonitorService service, CancellationToken cancellationToken) => service.ReportInComputerStatus(cancellationToken);
}

/// <summary>Reports the cameras' status while a broadcast is open.</summary>
public class CameraStatusJob(IServiceScopeFactory scopeFactory) : ScopedJob<ICameraMonitorService>(scopeFactory)
{
    protected override Task Run(ICameraMonitorService service, CancellationToken cancellationToken) => service.ReportInCameraStatus(cancellationToken);
}

/// <summary>Tells the OVP backend about an upgrade of the operating system.</summary>
public class OsVersionJob(IServiceScopeFactory scopeFactory) : ScopedJob<IOsVersionService>(scopeFactory)
{
    protected override Task Run(IOsVersionService service, CancellationToken cancellationToken) => service.CheckCurrentOsVersion(cancellationToken);
}

/// <summary>Logs the health of the hub connection.</summary>
public class SignalRHealthJob(IServiceScopeFactory scopeFactory) : ScopedJob<ISignalRReceiver>(scopeFactory)
{
    protected override Task Run(ISignalRReceiver service, CancellationToken cancellationToken)
    {
        service.LogHealthMetrics();
        return Task.CompletedTask;
    }
}

/// <summary>Archives and deletes old files as the file cleaner rules say.</summary>
public class FileCleanerJob(IServiceScopeFactory scopeFactory) : ScopedJob<IFileCleanerService>(scopeFactory)
{
    protected override Task Run(IFileCleanerService service, CancellationToken cancellationToken) => service.CleanAsync(cancellationToken);
}
