using System;
using System.IO;
using Application.Common.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Database
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddDatabaseContext(
            this IServiceCollection services)
        {

            // set the database path in the assembly root
            var assemblyPath = AppContext.BaseDirectory;
            // The file lives beside the application binaries, so each install directory gets its
            // own database.
            var dbPath = Path.Combine(assemblyPath, "cyvozo.db");
            
            // Register the database context
            services.AddDbContext<DBContext>(
                (serviceProvider, options) => options.UseSqlite($"Data Source={dbPath}"),
                ServiceLifetime.Scoped,
                ServiceLifetime.Scoped);

            // Register IDBContext using the same instance as DBContext
            services.AddScoped<IDBContext>(provider => provider.GetRequiredService<DBContext>());



            // return the services
            return services;
        }
    }
}
