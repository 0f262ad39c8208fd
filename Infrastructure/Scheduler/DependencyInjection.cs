/*
 * Registers SchedulerService as a singleton, so the scheduler stored by Initialize stays available
 * to later ScheduleJob calls.
 */
using Application.Common.Interfaces;
using Infrastructure.Scheduler.Service;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Scheduler;

public static class DependencyInjection
{
    public static IServiceCollection AddSchedulerService(this IServiceCollection services)
    {
        services.AddSingleton<ISchedulerService, SchedulerService>();
        return services;
    }
}
