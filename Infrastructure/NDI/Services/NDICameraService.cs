/*
 * Finds NDI sources on the network in timed scans, tracks which ones are currently present, and
 * sends PTZ and preset commands to them through the NDI library. A timer started by
 * StartNetworkScanner runs ExecuteScan at once and then every scan interval. Each scan creates a
 * Finder whose SourceFound callback records sources in two shared sets. After the scan duration,
 * StopNetworkScanner drops sources that the scan did not see and publishes disconnect events
 * through the mediator. The command methods look sources up by Uri in the same sets, so every
 * access to them goes through sourcesLock.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NewTek;
using NewTek.NDI;
using System.Timers;

namespace Infrastructure.NDI.Services
{
    public class NDICameraService : INDICameraService, IDisposable
    {
        private readonly ILogger<NDICameraService> logger;
        private readonly IOptions<NDIApi> options;
        private readonly IMediator mediator;
        private Finder? ndiScanner;
        /// <summary>
        /// Sources currently treated as present. Commands resolve their Uri against this set, and
        /// the end of each scan prunes it; duplicates are judged by Source's own equality.
        /// </summary>
        private readonly HashSet<Source> ndiSources = new();
        /// <summary>
        /// Sources reported during the scan in progress. Any member of ndiSources that is not in
        /// here when the scan ends counts as disconnected.
        /// </summary>
        private readonly HashSet<Source> ndiSourcesFoundLastScan = new();
        /// <summary>
        /// Guards both source sets: the finder's callback, the scan timer and the commands reach
        /// them from different threads.
        /// </summary>
        private readonly object sourcesLock = new();
        /// <summary>
        /// Created by StartNetworkScanner and stopped only by Dispose; each tick starts a full
        /// scan.
        /// </summary>
        private System.Threading.Timer? scanTimer;
        private readonly TimeSpan scanDuration;
        private readonly TimeSpan scanInterval;

        public NDICameraService(ILogger<NDICameraService> logger, IOptions<NDIApi> options, IMediator mediator)
        {
            this.logger = logger;
            this.options = options;
            this.mediator = mediator;
            // These defaults stay in force only when NDI is disabled. When it is enabled, both
            // values come from configuration, so ScanLengthInMinutes 2 and ScanIntervalMinutes 10
            // give two-minute scans starting at 0, 10, 20 minutes.
            scanDuration = TimeSpan.FromMinutes(1); // Default 1 minute scan duration
            scanInterval = TimeSpan.FromMinutes(5); // Default 5 minute scan interval

            if (this.options.Value.Enabled)
            {
                scanDuration = TimeSpan.FromMinutes(this.options.Value.ScanLengthInMinutes);
                scanInterval = TimeSpan.FromMinutes(this.options.Value.ScanIntervalMinutes);
                logger.LogInformation("NDI service enabled - initializing NDI library with scan duration {ScanDuration} minutes and interval {ScanInterval} minutes",
                    this.options.Value.ScanLengthInMinutes, this.options.Value.ScanIntervalMinutes);

                // A failed initialize only logs and returns. Later scanning is gated by the
                // Enabled option alone, not by this result.
                if (!NDIlib.initialize())
                {
                    logger.LogWarning("Failed to initialize NDI library - NDI functionality will be unavailable");
                    return;
                }
                logger.LogInformation("NDI library initialized successfully");
            }
            else
            {
                logger.LogInformation("NDI service is disabled in configuration - NDI camera discovery and control will not be available");
            }
                
        }

        /// <summary>
        /// Returns at once; the scans run on timer threads, and the token passed here is captured
        /// for all of them.
        /// </summary>
        public Task StartNetworkScanner(CancellationToken cancellationToken)
        {
            if (options.Value.Enabled)
            {
                logger.LogInformation("Starting NDI network scanner - first scan will begin immediately, then every {Interval} minutes",
                    scanInterval.TotalMinutes);

                // Start periodic scanning immediately (no delay)
                scanTimer = new System.Threading.Timer(async _ =>
                {
                    try
                    {
                        // The timer does not wait for this call. If the scan duration exceeds the
                        // interval, a new tick clears the found set and replaces ndiScanner while
                        // the previous scan is still waiting.
                        await ExecuteScan(cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancelled, as at shutdown: the scan ends without its removal pass.
                        logger.LogDebug("NDI network scan cancelled");
                    }
                }, null, TimeSpan.Zero, scanInterval);
            }
            else
            {
                logger.LogDebug("NDI network scanner not started - NDI is disabled");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs one scan cycle: reset the found set, start a finder, wait scanDuration, then hand
        /// over to StopNetworkScanner for pruning and disconnect events.
        /// </summary>
        private async Task ExecuteScan(CancellationToken cancellationToken)
        {
            // Check if NDI is enabled before performing any scanning
            if (!options.Value.Enabled)
            {
                logger.LogTrace("Scan skipped - NDI is disabled");
                return;
            }

            logger.LogInformation("Starting NDI network scan for {Duration} minutes", scanDuration.TotalMinutes);

            // Clear previous scan results
            lock (sourcesLock)
            {
                // Cleared first so that only sources the new finder reports count as still present
                // when this scan ends.
                ndiSourcesFoundLastScan.Clear();
            }

            // Create new finder and start scanning
            ndiScanner = new Finder(true, null, null);
            // The handler runs on the finder's own thread. It returns at its first await, so
            // publishing does not hold up the finder.
            ndiScanner.SourceFound += async (sender, e) => await NDICameraFound(sender, e);

            // Stop scanning after specified duration
            await Task.Delay(scanDuration, cancellationToken)
                .ContinueWith(async _ => await StopNetworkScanner(cancellationToken), cancellationToken);
        }

        /// <summary>
        /// A Uri that matches no tracked source only logs a warning; the returned task completes
        /// normally either way.
        /// </summary>
        public Task SwitchToNDIPreset(NDIPresetCommand presetCommand)
        {
            logger.LogDebug("Attempting to recall preset {PresetNumber} on NDI source {Uri} with speed {Speed}",
                presetCommand.PresetNumber, presetCommand.Uri, presetCommand.Speed);

            Source? source;
            lock (sourcesLock)
            {
                source = ndiSources.FirstOrDefault(source => source.Uri == presetCommand.Uri);
            }
            if (source == null)
            {
                logger.LogWarning("Cannot recall preset - NDI source {Uri} not found in discovered sources ({SourceCount} total)",
                    presetCommand.Uri, ndiSources.Count);
                return Task.CompletedTask;
            }

            // The library's false result is logged and not raised, so callers cannot tell success
            // from failure.
            if (NDIlib.recv_ptz_recall_preset(source.Instance, presetCommand.PresetNumber, presetCommand.Speed))
            {
                logger.LogInformation("Successfully recalled preset {PresetNumber} on NDI camera '{Name}' at speed {Speed}",
                    presetCommand.PresetNumber, source.Name, presetCommand.Speed);
            }
            else
            {
                logger.LogWarning("Failed to recall preset {PresetNumber} on NDI camera '{Name}' - camera may not support presets or preset does not exist",
                    presetCommand.PresetNumber, source.Name);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Requires a tracked source that reports PTZ support. Pan/tilt is sent first, and zoom is
        /// attempted only after pan/tilt succeeds.
        /// </summary>
        public Task SendPTZCommand(NDIPTZCommand ptzCommand)
        {
            logger.LogDebug("Attempting to send PTZ command to NDI source {Uri}: Pan={Pan}, Tilt={Tilt}, Zoom={Zoom}",
                ptzCommand.Uri, ptzCommand.Pan, ptzCommand.Tilt, ptzCommand.Zoom);

            Source? source;
            lock (sourcesLock)
            {
                source = ndiSources.FirstOrDefault(source => source.Uri == ptzCommand.Uri);
            }
            if (source == null)
            {
                logger.LogWarning("Cannot send PTZ command - NDI source {Uri} not found in discovered sources ({SourceCount} total)",
                    ptzCommand.Uri, ndiSources.Count);
                return Task.CompletedTask;
            }

            if (source.SupportsPTZ)
            {
                // Send pan and tilt command
                if (NDIlib.recv_ptz_pan_tilt(source.Instance, ptzCommand.Pan, ptzCommand.Tilt))
                {
                    logger.LogInformation("Successfully sent pan/tilt command to NDI camera '{Name}': Pan={Pan}, Tilt={Tilt}",
                        source.Name, ptzCommand.Pan, ptzCommand.Tilt);

                    // Send zoom command
                    if (NDIlib.recv_ptz_zoom(source.Instance, ptzCommand.Zoom))
                    {
                        logger.LogInformation("Successfully sent zoom command to NDI camera '{Name}': Zoom={Zoom}",
                            source.Name, ptzCommand.Zoom);
                    }
                    else
                    {
                        logger.LogWarning("Failed to send zoom command to NDI camera '{Name}' - camera may not support zoom control",
                            source.Name);
                    }
                }
                else
                {
                    logger.LogWarning("Failed to send pan/tilt command to NDI camera '{Name}' - check camera connection and PTZ support",
                        source.Name);
                }
            }
            else
            {
                logger.LogWarning("Cannot send PTZ command to NDI camera '{Name}' - source does not support PTZ control", source.Name);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Ends the current scan and reconciles the tracked set against what the scan saw. Removals
        /// are computed under the lock, events are published outside it because await cannot run
        /// inside a lock, and then the set is pruned.
        /// </summary>
        public async Task StopNetworkScanner(CancellationToken cancellationToken)
        {
            if (options.Value.Enabled)
            {
                logger.LogInformation("NDI scan completed - found {TotalCount} total NDI sources ({NewCount} discovered this scan)",
                    ndiSources.Count, ndiSourcesFoundLastScan.Count);

                // Cancel current scan and clean up
                ndiScanner?.Cancel();
                // Cleared so that Dispose does not touch a finder that has already been cancelled.
                ndiScanner = null;

                // Find sources that disappeared since last scan
                List<Source> sourcesToRemove;
                lock (sourcesLock)
                {
                    // For example, with tracked {A, B, C} and seen {A, C}, only B is removed and
                    // one disconnect event is published.
                    sourcesToRemove = ndiSources.Where(source => !ndiSourcesFoundLastScan.Contains(source)).ToList();
                }
                
                if (sourcesToRemove.Count > 0)
                {
                    logger.LogInformation("Detected {DisconnectedCount} NDI sources that are no longer available", sourcesToRemove.Count);
                }

                // Remove and notify about disconnected sources
                foreach (var sourceToRemove in sourcesToRemove)
                {
                    logger.LogInformation("NDI camera disconnected: '{Name}' -> {Uri}", sourceToRemove.Name, sourceToRemove.Uri);
                    // Each event is awaited in turn. The token can stop publishing partway, and an
                    // exception thrown here skips the pruning below for the whole batch.
                    await mediator.Publish(new NDICameraDisconnectedEvent(sourceToRemove.Name, sourceToRemove.Uri), cancellationToken);
                }

                // Update the main sources collection
                lock (sourcesLock)
                {
                    // The snapshot list is used rather than recomputing the set difference, so a
                    // source found while the events were being published is not removed.
                    ndiSources.RemoveWhere(source => sourcesToRemove.Contains(source));
                }

                // Both counts are zero only when no source was tracked at all, since any tracked
                // source that went unseen would have been removed above.
                if (sourcesToRemove.Count == 0 && ndiSourcesFoundLastScan.Count == 0)
                {
                    logger.LogDebug("No NDI sources found during scan");
                }
            }
        }

        /// <summary>
        /// Both sets are updated in one lock, so a source seen in this scan is always tracked too.
        /// A found event is published only the first time a source enters ndiSources.
        /// </summary>
        private async Task NDICameraFound(object? sender, Source e)
        {
            // Track if this is a new discovery, and always record that we saw this source in the
            // current scan
            bool added;
            lock (sourcesLock)
            {
                added = ndiSources.Add(e);
                ndiSourcesFoundLastScan.Add(e);
            }

            if (added)
            {
                logger.LogInformation("Discovered new NDI camera: '{Name}' at {Uri} (PTZ support: {SupportsPTZ})",
                    e.Name, e.Uri, e.SupportsPTZ);
                // Uses CancellationToken.None, so the discovery event is not tied to the scan's
                // cancellation.
                await mediator.Publish(new NDICameraFoundEvent(e.Name, e.Uri), CancellationToken.None);
            }
            else
            {
                logger.LogTrace("Re-discovered existing NDI camera: '{Name}' at {Uri}", e.Name, e.Uri);
            }
        }

        public void Dispose()
        {
            logger.LogDebug("Disposing NDICameraService - cleaning up {SourceCount} tracked sources", ndiSources.Count);
            // The timer is disposed first so that no new scan starts while the finder and sets are
            // being torn down.
            scanTimer?.Dispose();
            ndiScanner?.Dispose();
            ndiSources.Clear();
            ndiSourcesFoundLastScan.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
