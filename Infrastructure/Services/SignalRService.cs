/*
 * Connects through an ISignalRReceiver inside a retry loop driven by ConnectionOptions, which are
 * read once at construction and replaced whenever the options monitor reports a change.
 * ConnectAsync keeps calling the receiver until it succeeds, the token is cancelled or the
 * configured attempt limit is reached, waiting the configured delay after each failure. Dispose
 * detaches the change listener.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Application;
using Application.Common.Interfaces;
using Application.Common.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.Services;

public class SignalRService : ISignalRService, IDisposable
{
    private readonly ILogger<SignalRService> logger;
    private readonly ISignalRReceiver signalRReceiver;

    /// <summary>
    /// Registration returned by OnChange; disposing it stops further OptionsChanged calls.
    /// </summary>
    private IDisposable? optionsChangedListener;
    /// <summary>
    /// Replaced by OptionsChanged, so each retry reads the latest settings.
    /// </summary>
    private ConnectionOptions connectionOptions;

    public SignalRService(
        ILogger<SignalRService> logger,
        ISignalRReceiver signalRReceiver,
        IOptionsMonitor<ConnectionOptions> optionsMonitor
    )
    {
        this.logger = logger;
        this.signalRReceiver = signalRReceiver;

        this.optionsChangedListener = optionsMonitor.OnChange(this.OptionsChanged);
        this.connectionOptions = optionsMonitor.CurrentValue;
    }

    public async Task<ApplicationResult> ConnectAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation("Connecting to legacy receiver: {Hostname} on hub: {Hubname}, please wait..", connectionOptions.SignalR.Address, connectionOptions.SignalR.HubName);
        var retryAttempts = 0;

        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                var result = await signalRReceiver.ConnectAsync(cancellationToken);
                logger.LogInformation("Connected successfully.");

                return result;
            }
            catch (Exception ex)
            {
                // A limit of zero or less means retry without end; here it only changes the log
                // text.
                var maxRetryAttemptString = connectionOptions.SignalR.MaxRetryAttempts <= 0 ? "unlimited" : connectionOptions.SignalR.MaxRetryAttempts.ToString();
                logger.LogError(ex, "Failed to connect! Reconnect attempt: {RetryAttempts} of {MaxRetryAttemptString}.", retryAttempts + 1, maxRetryAttemptString);

                retryAttempts++;

                // With a limit of 3, the third failure sets retryAttempts to 3 and ends the loop;
                // with 0 this check never passes.
                if (retryAttempts >= connectionOptions.SignalR.MaxRetryAttempts && connectionOptions.SignalR.MaxRetryAttempts > 0)
                {
                    logger.LogError("Max retry attempts ({MaxRetryAttempts}) reached. Failing connection attempt.", connectionOptions.SignalR.MaxRetryAttempts);
                    break;
                }

                // Integer division, so 1500 ms is logged as 1 second.
                logger.LogInformation("Retrying in {RetryDelay} seconds...", connectionOptions.SignalR.RetryDelayMilliseconds / 1000);
                // This call is inside the catch block, so a cancellation during the wait throws
                // out of the method instead of returning Failed.
                await Task.Delay(connectionOptions.SignalR.RetryDelayMilliseconds, cancellationToken);
            }
        }

        // Reached after the attempt limit is hit or when the loop check sees the token cancelled.
        return ApplicationResult.Failed();
    }

    private void OptionsChanged(ConnectionOptions options, string name)
    {
        // The name argument is ignored, so a change to any named options instance replaces the
        // settings.
        this.connectionOptions = options;
    }

    public void Dispose()
    {
        optionsChangedListener?.Dispose();
    }
}
