using Application.Constants.Shared;
using Application.Shared;
using Microsoft.Extensions.Hosting;

internal class Program
{
    private static async Task Main(string[] args)
    {
        SetupGlobalExceptionHandlers();

        const RunningContext context = RunningContext.Console;
        Console.Title = $"Cyvozo KommuneTV Backend Service v{System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileVersionInfo.FileMajorPart}.{System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileVersionInfo.FileMinorPart}.{System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileVersionInfo.FileBuildPart}";

        var hostBuilder = Host.CreateDefaultBuilder(args).ConfigureCommonServices(context);
        using var host = hostBuilder.Build();

        Serilog.Log.Logger.Information("ABS Console Edition initiated!");
        await HostBuilderExtensions.RunApplicationAsync(host, context);
    }

    /// <summary>
    /// Sets up global exception handlers to catch unhandled exceptions that could terminate the application
    /// </summary>
    private static void SetupGlobalExceptionHandlers()
    {
        // Handle unhandled exceptions in async void methods and other async operations
        TaskScheduler.UnobservedTaskException += (sender, e) =>
        {
            Serilog.Log.Logger.Error(e.Exception, "CRITICAL: Unobserved task exception occurred. This could have crashed the application.");
            e.SetObserved(); // Mark as observed to prevent process termination
        };

        // Handle unhandled exceptions in the main thread
        AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
        {
            // ExceptionObject need not be an Exception; then null is logged with the message.
            var exception = e.ExceptionObject as Exception;
            var isTerminating = e.IsTerminating ? "YES - APPLICATION WILL TERMINATE" : "NO";
            
            Serilog.Log.Logger.Fatal(exception, "CRITICAL: Unhandled exception in AppDomain. Terminating: {IsTerminating}", isTerminating);
            // Flush now, because the process may end right after this handler returns and buffered
            // log entries would be lost; the static Serilog logger is silent after this call.
            Serilog.Log.CloseAndFlush();
        };

        Serilog.Log.Logger.Information("Global exception handlers configured successfully.");
    }
}
