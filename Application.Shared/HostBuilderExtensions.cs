/*
 * Builds and runs the generic host. ConfigureCommonServices layers the JSON settings files and
 * builds a filtered Serilog logger, which becomes both the global Log.Logger and the only logging
 * provider. It also registers a "default" Polly resilience pipeline, the application and
 * infrastructure services, and, for a Windows service, a hosted service that stops the host.
 * RunApplicationAsync logs version details, migrates configuration and connects SignalR. Only if
 * that connection succeeds does it initialize the database and publish ApplicationStartedEvent; it
 * then runs the host until a shared cancellation token fires. Both Ctrl+C and host stopping
 * publish ApplicationStoppingEvent.
 */
using Application.Common.Interfaces;
using Application.Constants.Shared;
using Domain.Events;
using Infrastructure;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Polly;
using Serilog;
using Serilog.Events;
using Serilog.Filters;
using Serilog.Sinks.File;
using System.Diagnostics;

namespace Application.Shared;

/// <summary>
/// Host builder extensions.
/// </summary>
public static class HostBuilderExtensions {
	/// <summary>
	/// Configure common services.
	/// </summary>
	public static IHostBuilder ConfigureCommonServices(
		this IHostBuilder builder,
		RunningContext runningContext) {

		// Log files are anchored to the binaries' directory rather than the current working
		// directory.
		var assemblyDirectory = AppDomain.CurrentDomain.BaseDirectory;
		const string outputTemplate =
			"[{Timestamp:yyyy-MM-dd HH:mm:ss}][{Level:u3}] {Message:lj}{NewLine}{Exception}";

		builder.ConfigureAppConfiguration((HostBuilderContext hostContext, IConfigurationBuilder config) => {
			// Later files override earlier ones key by key, so appsettings.user.json wins. The
			// first two files are required, so host building fails without them; all three reload
			// on change.
			config.AddJsonFile("appsettings.json", false, true);
			config.AddJsonFile("appsettings.internal.json", false, true);
			config.AddJsonFile("appsettings.user.json", true, true);
			});

		builder.ConfigureServices((HostBuilderContext hostContext, IServiceCollection services) => {

			var config = hostContext.Configuration;
			// ConnectionOptions:BaseAddress must hold an absolute URI, or the Uri constructor
			// throws while services are configured. Only its host name, without scheme or port, is
			// stamped on every event as Hostname.
			var baseAddress = new Uri(config.GetValue<string>("ConnectionOptions:BaseAddress")!);
			var address = baseAddress.Host;

			// The Debug call after ReadFrom.Configuration sets the floor. Events whose source
			// context starts with Microsoft, System, Quartz or Polly, or whose template mentions
			// "WS: OnMessage" or "ChangeState", are dropped. The Information overrides raise the
			// floor for the listed namespaces only.
			var loggerConfig = new LoggerConfiguration()
				.ReadFrom.Configuration(config)
				.MinimumLevel.Debug()
				.Filter.ByExcluding(Matching.FromSource("Microsoft"))
				.Filter.ByExcluding(Matching.FromSource("System"))
				.Filter.ByExcluding(Matching.FromSource("Quartz"))
				.Filter.ByExcluding(Matching.FromSource("Polly"))
				.Filter.ByExcluding(e => e.MessageTemplate.Text.Contains("WS: OnMessage"))
				.Filter.ByExcluding(e => e.MessageTemplate.Text.Contains("ChangeState"))
				.MinimumLevel.Override("Application.Monitor", LogEventLevel.Debug)
				.MinimumLevel.Override("Infrastructure.Monitor", LogEventLevel.Debug)
				.MinimumLevel.Override("Infrastructure.UsbLamp", LogEventLevel.Information)
				.MinimumLevel.Override("Infrastructure.LegacyReceiver", LogEventLevel.Information)
				.MinimumLevel.Override("Infrastructure.ObsController", LogEventLevel.Information)
				.Enrich.WithMachineName()
				.Enrich.WithProperty("Hostname", address, destructureObjects: false)
				.Enrich.WithProperty("Origin", "ABS");

			// setup console theme //
			LogEventLevel consoleLogLevel = LogEventLevel.Verbose; //or some other level you want in production or testing.
			var consoleTheme = Serilog.Sinks.SystemConsole.Themes.AnsiConsoleTheme.Sixteen;

			// The console receives every event that passed the filters; the file receives
			// Information and above. The daily file gets the date appended after the trailing
			// hyphen, and 31 files are kept. With rollOnFileSizeLimit false, reaching 1 GiB stops
			// writing until the next day's file.
			Log.Logger = loggerConfig.WriteTo.Console(
					restrictedToMinimumLevel: consoleLogLevel,
					outputTemplate: outputTemplate,
					theme: consoleTheme
				)
				.WriteTo.File(Path.Combine(assemblyDirectory, $"logs/ABS-{runningContext}-.txt"),
					rollingInterval: RollingInterval.Day,
					retainedFileCountLimit: 31,
					rollOnFileSizeLimit: false,
					fileSizeLimitBytes: 1073741824,
					outputTemplate: outputTemplate,
					restrictedToMinimumLevel: LogEventLevel.Information)
				.CreateLogger();
			
			// Removing the default providers routes ILogger<T> output only through Serilog, so
			// console lines are not duplicated.
			services.AddLogging(logging => {
				logging.ClearProviders();
				logging.AddSerilog(Log.Logger);
			});

			Log.Logger.Information("ABS logging configured for {address}", address);
					
			// Any exception is retried at most twice, with exponential, jittered delays from a 2 s
			// base. The timeout is added after the retry, so it bounds each attempt at 30 s.
			services.AddResiliencePipeline("default", static x => {
				x.AddRetry(new() {
					ShouldHandle = new PredicateBuilder().Handle<Exception>(),
					Delay = TimeSpan.FromSeconds(2),
					MaxRetryAttempts = 2,
					BackoffType = DelayBackoffType.Exponential,
					UseJitter = true // Adds a random factor to the delay
				});
				x.AddTimeout(TimeSpan.FromSeconds(30));
			});

			Application.DependencyInjection.AddApplication(services, hostContext.Configuration);
			Infrastructure.DependencyInjection.AddInfrastructure(services, hostContext.Configuration);

			// check if windows service..
			if (runningContext == RunningContext.WindowsService) {
				Log.Logger.Information("This is a Windows service instance - set up the hosted service!");
				// Its StopAsync stops the whole host, so stopping the service ends the
				// application.
				services.AddSingleton<IHostedService, HostWindowsService>();
			}
		});

		return builder;
	}

	/// <summary>
	/// On application exited, publish the ApplicationStoppingEvent.
	/// </summary>
	private static async void ApplicationExiting(IHost host) {
		// Being async void, this returns to the caller at the first await, and Publish failures
		// are not seen there. The callers below therefore sleep 2 s to give handlers time.
		IMediator mediator = host.Services.GetRequiredService<IMediator>();
		await mediator.Publish(new ApplicationStoppingEvent());
	}

	/// <summary>
	/// Run the application.
	/// </summary>
	public static async Task RunApplicationAsync(
		this IHost host,
		RunningContext runningContext) {

		// This token is passed to host.RunAsync; cancelling it, on host stopping or failed
		// startup, ends the run.
		using var cts = new CancellationTokenSource();
		var applicationLifetime = host.Services.GetRequiredService<IHostApplicationLifetime>();

		applicationLifetime.ApplicationStopping.Register(() => {
			cts.Cancel();
		});

		Console.CancelKeyPress += new ConsoleCancelEventHandler((sender, e) => {
			ApplicationExiting(host);
			Thread.Sleep(2000);
			// Setting Cancel keeps Ctrl+C from terminating the process at once, so shutdown runs
			// through the host.
			e.Cancel = true;
		});

		// The host is disposed before the process exits, so the event goes out while it stops.
		applicationLifetime.ApplicationStopping.Register(() => {
			ApplicationExiting(host);
			Thread.Sleep(2000);
		});

		try {

			// log version information //
			var processModule = Process.GetCurrentProcess().MainModule;
			var appPath = processModule!.FileName;
			var fileInfo = new FileInfo(appPath!);

			Log.Logger.Information("ABS version {FileVersion} [{LastWriteTime:yyyy-MM-dd}] started.",
				[processModule.FileVersionInfo.FileVersion, fileInfo.LastWriteTime]);
			Log.Logger.Information("Application: {AppPath}", appPath);

			// migrate configuration if needed
			var migrationService = host.Services.GetRequiredService<IConfigurationMigrationService>();
			var migrationCompleted = await migrationService.MigrateIfNeededAsync();
			if (migrationCompleted) {
				Log.Logger.Information("Configuration migration completed. Customer settings preserved in appsettings.user.json");
			}

			var service = host.Services.GetRequiredService<ISignalRService>();
			var result = await service.ConnectAsync();
			// On failure, the token is cancelled after 5 s, so RunAsync below returns promptly.
			// Startup exceptions are only logged, and the host still runs.
			if (result.Succeeded) {
				await InitializeDatabaseWithRetry(host);
				var mediator = host.Services.GetRequiredService<IMediator>();
				await mediator.Publish(new ApplicationStartedEvent { ApplicationPath = appPath, ApplicationContext = runningContext });
			} else {
				Log.Logger.Fatal("Application startup failed!");
				await Task.Delay(5000);
				await cts.CancelAsync();
			}

		} catch (Exception ex) {
			Log.Logger.Error(ex, "An error occurred during application startup.");
		}

		try {
			Log.Logger.Information("ABS is running..");
			await host.RunAsync(cts.Token);
		} catch (Exception ex) {
			Log.Logger.Error(ex, "An error occurred during application execution.");
		} finally {
			Log.Logger.Information("ABS is shutting down..");
			// Flushes buffered events, including the file sink's, before the process ends.
			Log.CloseAndFlush();
		}
	}


	/// <summary>
	/// Initialize database with retry logic to handle connection errors.
	/// </summary>
	private static async Task InitializeDatabaseWithRetry(IHost host) {

		try {

			// The scope disposes the scoped IDBContext once initialization finishes.
			using var scope = host.Services.CreateScope();
			var dbContext = scope.ServiceProvider.GetRequiredService<IDBContext>();

			// Waits grow as 2^attempt seconds: 2, 4, 8, 16 and 32, about 62 s in total across five
			// retries. Other exceptions are not retried and land in the catch, so startup
			// continues.
			var policy = Policy
				.Handle<Microsoft.Data.Sqlite.SqliteException>(ex => ex.SqliteErrorCode == 14) // 14 Sqlite Error Code is a cannot open database
				.WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
				(exception, timeSpan, retryCount, context) => {
					Log.Logger.Warning($"Retry {retryCount} encountered an error: {exception.Message}. Waiting {timeSpan} before next retry.");
				});

			await policy.ExecuteAsync(async () => {
				await dbContext.EnsureDatabaseCreated();
				Log.Logger.Information("ABS database initialized!");
			});

		} catch (Exception ex) {
			Log.Logger.Error(ex, "An error occurred while initializing the ABS database.");
		}

	}

}
