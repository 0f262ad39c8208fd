/*
 * Registers the three monitor services against their interfaces with scoped lifetime, so each DI
 * scope gets its own instance, and returns the collection so registration calls can be chained.
 */
using Application.Common.Interfaces;
using Infrastructure.Monitor.Service;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Monitor;

public static class DependencyInjection
{
    public static IServiceCollection AddMonitorServices(this IServiceCollection services)
    {
        services.AddScoped<IComputerMonitorService, ComputerMonitorService>();
        services.AddScoped<ICameraMonitorService, CameraMonitorService>();
        services.AddScoped<IBroadcastMonitorService, BroadcastMonitorService>();

        return services;
    }
}
