/*
 * Registers FileCleanerService as IFileCleanerService with a scoped lifetime, one instance per
 * dependency-injection scope.
 */
using Application.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.FileCleaner;

public static class DependencyInjection
{
    public static IServiceCollection AddFileCleanerService(this IServiceCollection services)
    {
        services.AddScoped<IFileCleanerService, FileCleanerService>();
        return services;
    }
}
