/*
 * Wires the microphone abstraction to its Yamaha implementation, so anything asking for
 * IMicrophoneService receives a YamahaMicrophoneService.
 */
using Microsoft.Extensions.DependencyInjection;
using Application.Common.Interfaces;
using Infrastructure.Microphone.Yamaha.Services;

namespace Infrastructure.Microphone;

public static class DependencyInjection
{
    /// <summary>
    /// Transient lifetime means each resolution builds a new service instance.
    /// </summary>
    public static IServiceCollection AddMicrophoneServices(this IServiceCollection services) =>
        services.AddTransient<IMicrophoneService, YamahaMicrophoneService>();
}
