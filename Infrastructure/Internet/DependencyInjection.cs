/*
 * Registers the internet access checker as a singleton, so one timer, HTTP client and set of
 * failure counters serve the whole application.
 */
using Application.Common.Interfaces;
using Infrastructure.Internet.Service;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Internet;

public static class DependencyInjection
{
    public static IServiceCollection AddInternetAccessServices(this IServiceCollection services)
    {
        services.AddSingleton<IInternetAccessService, InternetAccessService>();

        return services;
    }
}
