using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.ScreenSaver;

public static class DependencyInjection
{
    public static IServiceCollection AddScreenSaverService(this IServiceCollection services)
    {
        services.AddHostedService<ScreenSaverService>();
        return services;
    }
}
