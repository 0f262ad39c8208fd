using System.Reflection;
using Application.Common.Models;
using MediatR.NotificationPublishers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Quartz;

namespace Application;

public static class DependencyInjection
{
    /// <summary>
    /// Registers MediatR with the handlers of this assembly, and the Quartz scheduler factory and
    /// job factory, which builds each job in a scope of its own from the container.
    /// </summary>
    public static IServiceCollection AddApplication(this IServiceCollection services, IConfiguration configuration)
    {
        var publisher = configuration.GetSection(nameof(PublisherOptions)).Get<PublisherOptions>() ?? new PublisherOptions();

        services.AddMediatR(cfg =>
        {
            cfg.RegisterServicesFromAssembly(Assembly.GetExecutingAssembly());
            cfg.NotificationPublisherType = publisher.Type == "TaskWhenAll"
                ? typeof(TaskWhenAllPublisher)
                : typeof(ForeachAwaitPublisher);
        });

        services.AddQuartz();

        return services;
    }
}
