using Application.Common.Interfaces;
using Infrastructure.OsVersion.Service;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.OsVersion
{
    public static class DependencyInjection
    {
        /// <summary>
        /// Registers the OS version tracking service for dependency injection.
        /// </summary>
        /// <param name="services">Service collection to register with</param>
        /// <returns>Service collection for method chaining</returns>
        public static IServiceCollection AddOsVersionService(this IServiceCollection services)
        {
            // Scoped, so each instance shares its scope's IDBContext, and disposing the scope
            // unregisters the options change listener.
            services.AddScoped<IOsVersionService, OsVersionService>();
            return services;
        }
    }
}
