/*
 * Registers HttpPtzCameraService as ICameraService with a transient lifetime, a new instance per
 * resolve.
 */
using Application.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Camera;

public static class DependencyInjection
{
    public static IServiceCollection AddCameraServices(this IServiceCollection services)
    {
        services.AddTransient<ICameraService, HttpPtzCameraService>();
        return services;
    }
}
