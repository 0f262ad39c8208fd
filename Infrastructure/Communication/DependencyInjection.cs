/*
 * Registers CommunicationClient as the IEmailSender implementation and binds its ROPC API options
 * from the "CommunicationApi" configuration section. It also wires a typed HttpClient that takes
 * its base address from those options and sends its requests through RopcApiAuthHandler.
 */
using Application.Common.Http;
using Application.Common.Interfaces;
using Infrastructure.Communication.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Infrastructure.Communication;

public static class DependencyInjection
{
    public static IServiceCollection AddCommunicationClient(this IServiceCollection services, IConfiguration configuration)
    {
        // register communication client
        services.AddScoped<IEmailSender, CommunicationClient>();
        services.Configure<RopcApiOptions<CommunicationClient>>(configuration.GetSection("CommunicationApi"));
        // The HTTP client factory resolves this handler from the container whenever it builds the
        // client's handler pipeline.
        services.AddTransient<RopcApiAuthHandler<CommunicationClient>>();
        // register http client
        services.AddHttpClient<IEmailSender, CommunicationClient>((sp, client) =>
        {
            var options = sp.GetRequiredService<IOptions<RopcApiOptions<CommunicationClient>>>().Value;
            // This runs when a client is created, so a missing or relative BaseAddress fails here
            // and not at startup.
            client.BaseAddress = new Uri(options.BaseAddress);
        }).AddHttpMessageHandler<RopcApiAuthHandler<CommunicationClient>>();

        return services;
    }
}
