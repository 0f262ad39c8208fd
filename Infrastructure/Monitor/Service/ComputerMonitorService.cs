/*
 * Reports this machine's host and resource status to a remote API while a broadcast is running. A
 * caller invokes ReportInComputerStatus with a cancellation token. It reads the first
 * broadcast-status row that has no end time and combines that row's CPU and memory figures with
 * uptime, host name, IPv4 address and OS details. It then sends the model through the API service.
 * Failures of that send are logged and swallowed, so one failed cycle does not reach the caller.
 * Connection options are read at construction and replaced on each change notification until
 * Dispose removes the subscription.
 */
using System.Runtime.InteropServices;
using Application.Common.Exceptions;
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Entities.Database;
using Domain.Entities.Legacy;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Infrastructure.Monitor.Service
{
    public class ComputerMonitorService : IComputerMonitorService, IDisposable
    {
        private readonly ILogger<ComputerMonitorService> logger;
        private readonly IDBContext context;
        private readonly IOvpApiService apiService;
        private readonly IDisposable optionsChangedListener;
        private ConnectionOptions options;
        private bool disposedValue;

        public ComputerMonitorService(
            ILogger<ComputerMonitorService> logger, 
            IDBContext context, 
            IOvpApiService apiService, 
            IOptionsMonitor<ConnectionOptions> optionsMonitor)
        {
            this.logger = logger;
            this.context = context;
            this.apiService = apiService;
            // The returned registration is kept so Dispose can unsubscribe; without that, the
            // monitor would keep calling OptionsChanged on this instance.
            this.optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);
            this.options = optionsMonitor.CurrentValue;
            
            logger.LogDebug("ComputerMonitorService initialized");
        }

        public async Task ReportInComputerStatus(System.Threading.CancellationToken cancellationToken)
        {
            // This counts milliseconds since the system started, so it is machine uptime, not
            // process uptime. For example, 93,784,000 ms gives 1 day, 2 hours, 3 minutes and 4
            // seconds, and each part goes into its own model field.
            var uptimeMs = Environment.TickCount64;
            var uptime = TimeSpan.FromMilliseconds(uptimeMs);
            var hostname = Environment.MachineName;
            var dnsHostname = Dns.GetHostName();
            // These lookups sit outside the try block, so an exception here propagates to the
            // caller instead of being logged.
            var hostEntry = Dns.GetHostEntry(dnsHostname);
            // The machine's first IPv4 address, loopback when it has none.
            var ip = hostEntry.AddressList.FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";

            logger.LogTrace("Checking for active broadcast to report computer status");

            // A BroadcastEnded equal to its type's default marks a broadcast still running. No
            // ordering is applied, so with several such rows only whichever the query returns
            // first is reported.
            var status = await context.BroadcastStatus
                    .Where(x => x.BroadcastEnded == default)
                    .FirstOrDefaultAsync(cancellationToken);

            if (status != null)
            {
                try
                {
                    var model = new ABSComputerMonitorModel
                    {
                        CPUUsed = (long)status.CpuUsage,
                        CustomerId = 1,
                        MemoryUsed = (ulong)status.MemoryUsage,
                        SectionId = status.CategoryId,
                        LastReportedIn = DateTime.Now,
                        OSTitle = RuntimeInformation.OSDescription,
                        OSVersion = RuntimeInformation.OSArchitecture.ToString(),
                        
                        Hostname = dnsHostname,
                        UptimeDays = uptime.Days,
                        UptimeHours = uptime.Hours,
                        UptimeMinutes = uptime.Minutes,
                        UptimeSconds = uptime.Seconds,
                        IPInternal = ip,
                        SourceServer = "hub.streaming.example",
                        SystemDomain = "streaming.example",
                        SystemUsername = "operator"
                    };

                    // An OperationCanceledException raised by this call is caught by the general
                    // handler below and logged as an error rather than rethrown.
                    await apiService.ReportInStreamerStatusAsync(model, cancellationToken);
                    
                    logger.LogDebug("Computer status reported for broadcast {BroadcastId} - CPU: {CpuUsage}%, Memory: {MemoryUsage} MB, FPS: {FPS}, Uptime: {UptimeDays}d {UptimeHours}h", 
                        status.BroadcastId, 
                        status.CpuUsage, 
                        status.MemoryUsage, 
                        status.FPS, 
                        uptime.Days, 
                        uptime.Hours);
                }
                catch (ApiException ex)
                {
                    logger.LogWarning(ex, "Failed to report computer status for broadcast {BroadcastId} - HTTP {StatusCode}: {ReasonPhrase}", 
                        status.BroadcastId, 
                        ex.StatusCode, 
                        ex.ReasonPhrase);
                    // Continue operation - don't fail the entire monitoring cycle
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Unexpected error reporting computer status for broadcast {BroadcastId}", status.BroadcastId);
                    // Continue operation - don't fail the entire monitoring cycle
                }
            }
            else
            {
                logger.LogTrace("No active broadcast found - computer status not reported");
            }
        }

        /// <summary>
        /// The name argument is not checked, so every change notification replaces the stored
        /// options reference.
        /// </summary>
        private void OptionsChanged(ConnectionOptions options, string? name)
        {
            this.options = options;
            logger.LogDebug("Computer monitor service configuration updated");
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing. The listener is released only
            // when disposing is true, because managed objects must not be touched from a finalizer
            // path.
            if (!disposedValue)
            {
                if (disposing)
                {
                    logger.LogDebug("Disposing ComputerMonitorService");
                    optionsChangedListener.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // This spares any derived finalizer from running once cleanup has been done.
            GC.SuppressFinalize(this);
        }
    }
}
