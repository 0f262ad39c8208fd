/*
 * Wraps a Quartz scheduler so application code can start it once and then register job types on
 * cron schedules. Initialize must run first: it gets the scheduler from the factory, attaches the
 * injected job factory and starts it, storing the handle in the scheduler field that ScheduleJob
 * reads. ScheduleJob builds one job and one cron trigger per job type, both named after the type,
 * and hands them to the scheduler. Both methods log failures and rethrow them unchanged.
 */
using Application.Common.Interfaces;
using Microsoft.Extensions.Logging;
using Quartz;
using Quartz.Spi;

namespace Infrastructure.Scheduler.Service;

public class SchedulerService(ISchedulerFactory schedulerFactory, IJobFactory jobFactory, ILogger<SchedulerService> logger) : ISchedulerService
{
    private readonly ISchedulerFactory schedulerFactory = schedulerFactory;
    private readonly IJobFactory jobFactory = jobFactory;
    private readonly ILogger<SchedulerService> logger = logger;
    /// <summary>
    /// Stays null until Initialize succeeds; null! only silences the nullable warning, which is why
    /// ScheduleJob checks for null itself.
    /// </summary>
    private IScheduler scheduler = null!;

    public async Task Initialize(CancellationToken cancellationToken)
    {
        try
        {
            logger.LogInformation("Initializing Quartz scheduler");
            scheduler = await schedulerFactory.GetScheduler(cancellationToken);
            // Set before Start so that jobs the scheduler fires are created through the injected
            // factory.
            scheduler.JobFactory = jobFactory;
            logger.LogDebug("Starting scheduler with name: {SchedulerName}", scheduler.SchedulerName);
            await scheduler.Start(cancellationToken);
            logger.LogInformation("Scheduler started successfully - ready to schedule jobs");
        }
        catch (SchedulerException ex)
        {
            logger.LogError(ex, "Failed to initialize or start the Quartz scheduler");
            throw;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unexpected error during scheduler initialization");
            throw;
        }
    }

    public async Task ScheduleJob<TJob>(string cronExpression, CancellationToken cancellationToken) where TJob : IJob
    {
        if (scheduler == null)
        {
            var message = "Scheduler is not initialized. Call Initialize() before scheduling jobs.";
            logger.LogError(message);
            throw new InvalidOperationException(message);
        }

        try
        {
            var jobType = typeof(TJob);
            logger.LogInformation("Scheduling job {JobType} with cron expression: {CronExpression}", jobType.Name, cronExpression);

            // The identity is the bare type name in the default group, so scheduling the same job
            // type twice produces a duplicate key, which Quartz rejects with a SchedulerException.
            var job = JobBuilder.Create<TJob>()
                .WithIdentity(jobType.Name)
                .WithDescription($"Scheduled job for {jobType.Name}")
                .Build();

            var trigger = TriggerBuilder.Create()
                .WithIdentity($"{jobType.Name}-trigger")
                .WithCronSchedule(cronExpression)
                .StartNow()
                .WithDescription($"Cron trigger: {cronExpression}")
                .Build();

            await scheduler.ScheduleJob(job, trigger, cancellationToken);
            logger.LogInformation("Successfully scheduled job {JobType} - next run time: {NextFireTime}", jobType.Name, trigger.GetNextFireTimeUtc());
        }
        catch (SchedulerException ex)
        {
            logger.LogError(ex, "Failed to schedule job {JobType} with cron expression: {CronExpression}", typeof(TJob).Name, cronExpression);
            throw;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unexpected error scheduling job {JobType}", typeof(TJob).Name);
            throw;
        }
    }
}
