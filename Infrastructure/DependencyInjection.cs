/*
 * Registers the infrastructure layer with dependency injection and returns the same collection so
 * calls can be chained. Four options sections are bound from configuration first; if a binding
 * call throws, the error is logged and an empty configure action is registered, so IOptions still
 * resolves with default values. The service registrations that follow are lazy, so the HTTP client
 * lambdas read ConnectionOptions only when a client is created. The two singleton registrations at
 * the end come after their AddHttpClient calls, so resolving either interface returns the
 * singleton.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Infrastructure.Camera;
using Infrastructure.Communication;
using Infrastructure.Database;
using Infrastructure.FileCleaner;
using Infrastructure.HttpHandlers;
using Infrastructure.Internet;
using Infrastructure.LegacyReceiver;
using Infrastructure.Microphone;
using Infrastructure.Monitor;
using Infrastructure.NDI;
using Infrastructure.ObsController;
using Infrastructure.OsVersion;
using Infrastructure.Scheduler;
using Infrastructure.ScreenSaver;
using Infrastructure.Servers;
using Infrastructure.Services;
using Infrastructure.UsbLamp.Service;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Serilog;
using ILogger = Serilog.ILogger;


namespace Infrastructure;

public static class DependencyInjection
{
    public static IServiceCollection AddInfrastructure(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        // Configure ConnectionOptions
        try
        {
            services.Configure<ConnectionOptions>(configuration.GetSection(nameof(ConnectionOptions)));
        }
        catch (Exception ex)
        {
            // The static Serilog logger is used because nothing has been built from this
            // collection yet, so no injected logger exists.
            Log.Logger.Error(ex, "Error loading ConnectionOptions configuration section: {Message}", ex.Message);
            // An empty action registers the options type without binding. All properties keep
            // their initializers, so later reads such as BaseAddress see those defaults.
            services.Configure<ConnectionOptions>(options => { }); // Default configuration
        }


        // Configure CommunicationApi

        try
        {
            services.Configure<CommunicationApi>(configuration.GetSection(nameof(CommunicationApi)));
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Error loading CommunicationApi configuration section: {Message}", ex.Message);
            services.Configure<CommunicationApi>(options => { });
        }

        // Configure NDIApi
        try
        {
            services.Configure<NDIApi>(configuration.GetSection(nameof(NDIApi)));
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Error loading NDIApi configuration section: {Message}", ex.Message);
            services.Configure<NDIApi>(options => { });
        }

        // Configure Publisher
        try
        {
            services.Configure<PublisherOptions>(configuration.GetSection(nameof(PublisherOptions)));
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Error loading PublisherOptions configuration section: {Message}", ex.Message);
            services.Configure<PublisherOptions>(options => { }); // Default configuration
        }

        // Makes IMemoryCache resolvable from this container.
        services.AddMemoryCache();

        // Register all infrastructure services
        services.AddDatabaseContext(); // Database
        services.AddSchedulerService(); // Scheduler
        // Registered as a singleton. Its constructor resolves the settings file paths once from
        // the application base directory.
        services.AddSingleton<IConfigurationMigrationService, ConfigurationMigrationService>();

        // AddHttpMessageHandler resolves the handler from the container, so it must be registered.
        // Transient lets each client pipeline built by the factory get its own instance.
        services.AddTransient<BearerTokenHandler>();

        services.AddTransient<IUsbLampService, UsbLampService>(); // Usb Lamp
        services.AddLegacyReceiver(); // Legacy Receiver

        services.AddVideoStreamService();
        services.AddScreenSaverService(); // ScreenSaver Service
        services.AddOsVersionService(); // OS Version Monitoring Service
        services.AddFileCleanerService(); // File Cleaner Service
        services.AddMonitorServices();
        services.AddInternetAccessServices(); // Internet Access Monitoring          

        services.AddSingleton<ISignalRService, SignalRService>(); // SignalR Service
        services.AddSingleton<IStateService, StateService>(); // State Service
        services.AddSingleton<INetworkPortService, NetworkPortService>(); // Network Port Service

        services.AddCommunicationClient(configuration);
        services.AddNDICameraServices(); // NDI Camera Services
        services.AddMicrophoneServices();
        services.AddCameraServices();
        services.AddTransient<INamedPipeServer, NamedPipeServer>(); // Named Pipe Server

        // AddHttpClient below registers IHubApiService again as a transient typed client. When one
        // instance is resolved, the container uses the last registration, which is that typed
        // client.
        services.AddTransient<IHubApiService, HubApiService>(); // Hub API Service

        // Configure typed HTTP client for OVP API
        services.AddHttpClient<IOvpApiService, OvpApiService>(
                (provider, client) =>
                {
                    // Get configured base address from options
                    var connectionOptions = provider.GetRequiredService<IOptions<ConnectionOptions>>();
                    // new Uri throws if BaseAddress is null or not absolute. The exception
                    // surfaces only when the client is created, not when this method runs.
                    client.BaseAddress = new Uri(connectionOptions.Value.BaseAddress);
                }).
            AddHttpMessageHandler<BearerTokenHandler>();

        // Configure Authentication Token HTTP client
        services.AddHttpClient<IAuthTokenService, AuthTokenService>(
            (provider, client) =>
            {
                // Get configured base address from options
                var connectionOptions = provider.GetRequiredService<IOptions<ConnectionOptions>>();
                client.BaseAddress = new Uri(connectionOptions.Value.BaseAddress);
            });

        // Configure HUB API HTTP client
        services.AddHttpClient<IHubApiService, HubApiService>(
            (provider, client) =>
            {
                // Get configured base address from options
                var connectionOptions = provider.GetRequiredService<IOptions<ConnectionOptions>>();
                // The hub client uses the nested HubApi address rather than the top-level
                // BaseAddress, and a request fails after 30 seconds.
                client.BaseAddress = new Uri(connectionOptions.Value.HubApi.BaseAddress);
                client.Timeout = TimeSpan.FromSeconds(30);
            });


        // Register IOvpApiService with the typed client
        services.AddSingleton<IOvpApiService>(provider =>
        {
            // AddHttpClient<TClient, TImplementation> names its client after TClient, so the name
            // "IOvpApiService" picks up the base address and bearer handler configured above. The
            // singleton keeps this HttpClient for its whole lifetime.
            var httpClient = provider.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(IOvpApiService));
            return ActivatorUtilities.CreateInstance<OvpApiService>(provider, httpClient);
        });

        // Register IAuthTokenService with its typed client
        services.AddSingleton<IAuthTokenService>(provider =>
        {
            // The name matches the auth client configured above, which has no bearer handler.
            var httpClient = provider.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(IAuthTokenService));
            return ActivatorUtilities.CreateInstance<AuthTokenService>(provider, httpClient);
        });



        // Logged only after every registration call has returned without throwing.
        Log.Logger.Debug("Infrastructure services added to the service collection.");
        return services;
    }
}
