using Application.Common.Interfaces;
using Infrastructure.NDI.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.NDI;

public static class DependencyInjection
{
    /// <summary>
    /// A singleton, so one scanner and one set of found sources serve the whole application.
    /// </summary>
    public static IServiceCollection AddNDICameraServices(this IServiceCollection services)
    {
        services.AddSingleton<INDICameraService, NDICameraService>();
        return services;
    }
}
