/*
 * Registers the OBS configuration, video stream and audio device services as singletons, so each
 * container hands out one shared instance of each for its whole lifetime.
 */
using Application.Common.Interfaces;
using Infrastructure.ObsController.Interfaces;
using Infrastructure.ObsController.Service;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.ObsController;

public static class DependencyInjection
{
    public static IServiceCollection AddVideoStreamService(this IServiceCollection services)
    {
        services.AddSingleton<IObsConfigurationService, ObsConfigurationService>();
        services.AddSingleton<IVideoStreamService, ObsService>();
        services.AddSingleton<IAudioDeviceService, AudioDeviceService>();
        return services;
    }
}
