using Microsoft.Extensions.DependencyInjection;
using Application.Common.Interfaces;

namespace Infrastructure.LegacyReceiver;

/// <summary>
/// Dependency injection configuration for SignalR receiver services
/// </summary>
public static class DependencyInjection
{
    /// <summary>
    /// Registers SignalR receiver services in the DI container
    /// </summary>
    /// <param name="services">Service collection</param>
    /// <returns>Service collection for method chaining</returns>
    public static IServiceCollection AddLegacyReceiver(this IServiceCollection services)
    {
        // Register SignalR receiver as singleton to maintain single connection
        services.AddSingleton<ISignalRReceiver, SignalRReceiver>();
        
        // Returning the same collection lets callers chain further registrations. The singleton
        // above means every consumer shares one receiver instance and so one connection for the
        // app's lifetime.
        return services;
    }
}
