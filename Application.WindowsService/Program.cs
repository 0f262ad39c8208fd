using System;
using System.Threading.Tasks;

using Application.Constants.Shared;

using Application.Shared;

using Microsoft.Extensions.Hosting;

using Serilog;

/// <summary>
/// The entry point for the ABS Windows Service Edition application.
/// </summary>
class Program
{
    private static async Task Main(string[] args)
    {
        // Registered first so that exceptions raised while building or running the host are also
        // logged.
        SetupGlobalExceptionHandlers();

        IHostBuilder builder = Host.CreateDefaultBuilder(args)
            .UseWindowsService()
            .ConfigureCommonServices(RunningContext.WindowsService);

        var host = builder.Build();

        try
        {
            Log.Logger.Information("ABS Windows Service Edition initiated!");

            await host.RunApplicationAsync(RunningContext.WindowsService);
        }
        finally
        {
            host?.Dispose();
        }
    }

    /// <summary>
    /// Sets up global exception handlers to ensure unhandled exceptions are logged
    /// even if they occur on background threads or async tasks.
    /// </summary>
    private static void SetupGlobalExceptionHandlers()
    {
        TaskScheduler.UnobservedTaskException += (sender, e) =>
        {
            Log.Logger.Error(e.Exception, "CRITICAL: Unobserved task exception occurred. This could have crashed the application.");
            // Marks the exception handled so the runtime does not escalate it further.
            e.SetObserved();
        };

        AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
        {
            // ExceptionObject need not be an Exception, so this may be null.
            var exception = e.ExceptionObject as Exception;
            Log.Logger.Fatal(exception, "CRITICAL: Unhandled exception in AppDomain. Terminating: {IsTerminating}", e.IsTerminating ? "YES - APPLICATION WILL TERMINATE" : "NO");
            // Flush here because the process may end as soon as this handler returns, and buffered
            // log events would otherwise be lost.
            Log.CloseAndFlush();
        };

        Log.Logger.Information("Global exception handlers configured successfully.");
    }
}
