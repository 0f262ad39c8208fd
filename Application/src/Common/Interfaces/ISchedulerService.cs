using Quartz;

namespace Application.Common.Interfaces;

/// <summary>
/// Runs jobs on cron schedules.
/// </summary>
public interface ISchedulerService
{
    Task Initialize(CancellationToken cancellationToken);

    Task ScheduleJob<TJob>(string cronExpression, CancellationToken cancellationToken) where TJob : IJob;
}
