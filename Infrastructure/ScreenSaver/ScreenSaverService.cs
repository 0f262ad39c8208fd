using System.Runtime.InteropServices;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Infrastructure.ScreenSaver;

/// <summary>
/// Keeps the display and the system from sleeping while the backend runs, and gives that back
/// when it stops. Only Windows has the power API; elsewhere there is nothing to do.
/// </summary>
public class ScreenSaverService : IHostedService
{
    private const uint ES_CONTINUOUS = 0x80000000;
    private const uint ES_SYSTEM_REQUIRED = 0x00000001;
    private const uint ES_DISPLAY_REQUIRED = 0x00000002;

    private readonly ILogger<ScreenSaverService> logger;

    public ScreenSaverService(ILogger<ScreenSaverService> logger)
    {
        this.logger = logger;
    }

    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint esFlags);

    public Task StartAsync(CancellationToken cancellationToken)
    {
        SetState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED, "Screen saver and sleep are held off while ABS runs");
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        SetState(ES_CONTINUOUS, "Screen saver and sleep are allowed again");
        return Task.CompletedTask;
    }

    private void SetState(uint flags, string message)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            logger.LogInformation("Screen saver control: nothing to do on this platform");
            return;
        }

        if (SetThreadExecutionState(flags) == 0)
        {
            logger.LogWarning("Screen saver control: the power API refused the request");
            return;
        }

        logger.LogInformation(message);
    }
}
