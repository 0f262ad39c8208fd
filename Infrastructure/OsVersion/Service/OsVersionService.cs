using Application.Common.Interfaces;
using Application.Common.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Domain.Entities.Database;
using System.Runtime.InteropServices;

namespace Infrastructure.OsVersion.Service
{
    /// <summary>
    /// Service for tracking operating system version changes.
    /// Compares the current OS version with the last recorded one and sends notifications when a change is detected.
    /// </summary>
    public class OsVersionService : IOsVersionService, IDisposable
    {
        /// <summary>
        /// Disposing this removes the OnChange registration; until then the monitor holds a
        /// delegate to this instance and keeps calling OptionsChanged.
        /// </summary>
        private readonly IDisposable optionsChangedListener;
        private ConnectionOptions options;
        private bool disposedValue;
        private readonly ILogger<OsVersionService> logger;
        private readonly IDBContext context;
        private readonly ISignalRReceiver signalRReceiver;
        private readonly IOvpApiService ovpApiService;
        private readonly IEmailSender emailSender;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsVersionService"/> class.
        /// </summary>
        /// <param name="logger">Logger instance for recording service operations</param>
        /// <param name="context">Database context for OS version logging</param>
        /// <param name="signalRReceiver">SignalR receiver for real-time notifications</param>
        /// <param name="ovpApiService">OVP API service for customer information</param>
        /// <param name="optionsMonitor">Connection options monitor for configuration changes</param>
        /// <param name="emailSender">Email sender for notifications</param>
        public OsVersionService(ILogger<OsVersionService> logger, IDBContext context, ISignalRReceiver signalRReceiver, IOvpApiService ovpApiService, IOptionsMonitor<ConnectionOptions> optionsMonitor, IEmailSender emailSender)
        {
            // OptionsChanged reads options and logger, so both are set before it is subscribed.
            options = optionsMonitor.CurrentValue;
            this.logger = logger;
            optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);
            this.context = context;
            this.signalRReceiver = signalRReceiver;
            this.ovpApiService = ovpApiService;
            this.emailSender = emailSender;

            logger.LogDebug("OsVersionService initialized for {CategoryCount} categories", options.CategoryIds.Count());
        }

        /// <summary>
        /// Checks the current OS version against the last reported version in the database.
        /// If the version has changed, records the new version and sends SignalR and email notifications.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to cancel the operation</param>
        /// <returns>A task representing the asynchronous OS version check operation</returns>
        public async Task CheckCurrentOsVersion(CancellationToken cancellationToken)
        {
            try
            {
                // Get current OS version information
                string osInfo = RuntimeInformation.OSDescription;
                Architecture osArchitecture = RuntimeInformation.OSArchitecture;
                // Compared by exact string equality, e.g. "Microsoft Windows 10.0.19045 (X64)";
                // any change in the description text or architecture counts as an upgrade.
                string combinedOsInfo = $"{osInfo} ({osArchitecture})";

                logger.LogDebug("Checking OS version: {OsInfo}", combinedOsInfo);

                // Get the last logged OS version from database
                var latestReportedOs = await context.Settings
                    .Where(x => x.Key == "OsVersion")
                    .FirstOrDefaultAsync(cancellationToken);

                // Check if OS version has changed
                if (latestReportedOs == null || latestReportedOs.Value != combinedOsInfo)
                {
                    string previousVersion = latestReportedOs?.Value ?? "<none>";
                    logger.LogWarning("OS version change detected: {PreviousVersion} -> {CurrentVersion}", 
                        previousVersion, combinedOsInfo);

                    // Get customer information for notification context
                    var customer = await ovpApiService.GetCustomerAsync(cancellationToken);
                    string customerUrl = customer?.BaseUrl?.TrimEnd('/') + "/admin";
                    // Only the first category is notified; with no categories configured this is
                    // 0.
                    int categoryId = options.CategoryIds.FirstOrDefault();

                    // Create notification message
                    string notificationMessage = $"Streaming Computer for {customer?.Header} [CategoryId: {categoryId}] " +
                                               $"had an OS upgrade from '{previousVersion}' to '{combinedOsInfo}' - " +
                                               $"do a technical verification @ <a href='{customerUrl}' target='_blank'>Customer Solution</a> that everything still works as intended.";

                    logger.LogInformation("Sending OS version change notification for customer {CustomerName} (Category: {CategoryId})", 
                        customer?.Header, categoryId);

                    // Send SignalR notification
                    await signalRReceiver.SendNotificationAsync(categoryId, "OS_VERSION_CHANGED", notificationMessage, cancellationToken);

                    // Update or create OS version record in database
                    if (latestReportedOs == null)
                    {
                        logger.LogDebug("Creating new OS version setting in database");
                        context.Settings.Add(new Setting
                        {
                            Key = "OsVersion",
                            Value = combinedOsInfo
                        });
                    }
                    else
                    {
                        logger.LogDebug("Updating existing OS version setting in database");
                        // The entity is tracked, so SaveChangesAsync below persists this change.
                        latestReportedOs.Value = combinedOsInfo;
                    }

                    // Send email notification
                    try
                    {
                        // Email failure is swallowed so the new version is still saved; otherwise
                        // every later check would resend both notifications.
                        await emailSender.SendEmailNotificationKeyAsync("OS_VERSION_CHANGE", $"OS version changed for {customer?.Header}", notificationMessage, null);
                        logger.LogDebug("Email notification sent successfully");
                    }
                    catch (Exception emailEx)
                    {
                        logger.LogWarning(emailEx, "Failed to send email notification for OS version change");
                        // Don't throw - continue with database updates even if email fails
                    }

                    // Save database changes
                    await context.SaveChangesAsync(cancellationToken);

                    logger.LogInformation("OS version change recorded: {OsVersion} for customer {CustomerName}", 
                        combinedOsInfo, customer?.Header);
                }
                else
                {
                    logger.LogDebug("OS version unchanged: {OsVersion}", combinedOsInfo);
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here, including cancellation, so callers never see an
                // exception from this method.
                logger.LogError(ex, "Error checking current OS version - operation failed");
                // Don't throw - service should continue running even if OS version check fails
            }
        }

        /// <summary>
        /// Handles configuration changes for connection options and logs the update.
        /// </summary>
        /// <param name="newOptions">Updated connection options</param>
        /// <param name="name">Name of the configuration section that changed</param>
        private void OptionsChanged(ConnectionOptions newOptions, string name)
        {
            // Read before options is replaced so the log can show old and new counts.
            var previousCount = options.CategoryIds.Count();
            options = newOptions;

            logger.LogInformation("Configuration updated - category count changed from {PreviousCount} to {NewCount}", 
                previousCount, newOptions.CategoryIds.Count());
        }

        /// <summary>
        /// Disposes the service and cleans up resources.
        /// </summary>
        /// <param name="disposing">True if disposing managed resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls a no-op.
            if (!disposedValue)
            {
                if (disposing)
                {
                    logger.LogDebug("Disposing OsVersionService - cleaning up configuration listeners");
                    optionsChangedListener.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Disposes the service and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
