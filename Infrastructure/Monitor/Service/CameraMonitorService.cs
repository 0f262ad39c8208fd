/*
 * Sends the status of each camera of the open broadcast to an external API, one call per camera.
 * It reads an open broadcast (BroadcastEnded null) and its camera rows, returning early with a log
 * entry when either is missing. For each camera it builds a monitor model that mixes
 * broadcast-wide values (FPS, versions, start time) with that camera's counters and derived rates.
 * A failed call is logged and counted but does not stop the rest, and a summary is logged at the
 * end. Unlike the broadcast service it works on the injected IDBContext.
 */
using Application.Common.Exceptions;
using Application.Common.Interfaces;
using Domain.Entities.Database;
using Domain.Entities.Legacy;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Infrastructure.Monitor.Service;

public class CameraMonitorService : ICameraMonitorService
{
    private readonly ILogger<CameraMonitorService> logger;
    private readonly IDBContext context;
    private readonly IOvpApiService apiService;

    public CameraMonitorService(ILogger<CameraMonitorService> logger, IDBContext context, IOvpApiService ovpApiService)
    {
        this.logger = logger;
        this.context = context;
        this.apiService = ovpApiService;
    }

    public async Task ReportInCameraStatus(CancellationToken cancellationToken)
    {
        // Get current broadcast - return early if none
        var status = await context.BroadcastStatus.Where(x => x.BroadcastEnded == null).FirstOrDefaultAsync(cancellationToken);
        // If more than one broadcast is open, only one is reported; the query has no ordering, so
        // which one is up to the database.
        if (status == null)
        {
            logger.LogTrace("No active broadcast found - skipping camera status reporting");
            return;
        }

        // Get cameras for this broadcast
        var cameras = await context.BroadcastCameraStatus.Where(x => x.BroadcastStatusId == status.Id).ToListAsync(cancellationToken);
        // No camera rows means there is nothing to send, so the method ends here with no API
        // calls.
        if (cameras.Count == 0)
        {
            logger.LogDebug("No cameras found for broadcast {BroadcastId} - skipping status reporting", status.BroadcastId);
            return;
        }

        logger.LogDebug("Reporting status for {CameraCount} cameras in broadcast {BroadcastId}", cameras.Count, status.BroadcastId);

        // These counts feed only the summary log at the end; the method returns nothing and does
        // not throw for failed cameras.
        var successCount = 0;
        var failureCount = 0;

        // Process each camera individually - don't let one failure stop others
        foreach (var camera in cameras)
        {
            try
            {
                // The rates are averages over the stream so far: StreamDuration is in milliseconds,
                // as OBS reports it. The int casts truncate, and values above int.MaxValue wrap
                // when not in a checked context.
                var bytesPerSecond = camera.StreamDuration > 0 ? camera.StreamBytesSent * 1000 / camera.StreamDuration : 0;
                // Worked case: 6,000,000 bytes over 2000 ms gives 3,000,000 bytes a second and
                // 23,437 kbit a second. BroadcastEnded is always null here because of the
                // open-broadcast filter, FPS is the broadcast's value and so the same for every
                // camera, and APIVersion is a fixed string.
                var cameraStatus = new ABSCameraMonitorModel()
                {
                    BroadcastId = status.BroadcastId,
                    BroadcastStarted = status.BroadcastStarted,
                    BroadcastEnded = status.BroadcastEnded,
                    BytesPerSecond = (int)bytesPerSecond,
                    CurrentSceneName = camera.CurrentScene,
                    DroppedFrames = (int)camera.StreamSkippedFrames,
                    FPS = (int)status.FPS,
                    IsPaused = camera.IsPaused,
                    IsRecording = camera.IsRecording,
                    IsStreaming = camera.IsStreaming,
                    OBSVersion = status.StudioVersion,
                    APIVersion = "0.0",
                    PluginVersion = status.PluginVersion,
                    LastReported = DateTime.Now,
                    CameraId = camera.CameraId,
                    KbitPerSecond = (int)(bytesPerSecond * 8 / 1024),
                    PubPoint = camera.Pubpoint,
                    TotalFrames = (int)camera.StreamTotalFrames,
                    TotalStreamTime = (int)camera.StreamDuration
                };

                // KbitPerSecond multiplies before dividing, so 3000 bytes a second gives 23.
                await apiService.ReportInCameraStatusAsync(cameraStatus, cancellationToken);
                logger.LogDebug(
                    "Camera status for {Pubpoint} successfully reported (Streaming: {IsStreaming}, Recording: {IsRecording}, FPS: {FPS})", 
                    camera.Pubpoint, camera.IsStreaming, camera.IsRecording, status.FPS);
                successCount++;
            }
            catch (ApiException ex)
            {
                // An API error counts as a failure and the loop goes on to the next camera.
                logger.LogWarning(ex, 
                    "Camera status for {Pubpoint} failed to report - HTTP {StatusCode}: {ReasonPhrase}", 
                    camera.Pubpoint, ex.StatusCode, ex.ReasonPhrase);
                failureCount++;
            }
            catch (Exception ex)
            {
                // This also catches cancellation raised by the API call, so it is logged as an
                // error and counted instead of ending the method.
                logger.LogError(ex, 
                    "Unexpected error reporting camera status for {Pubpoint}", 
                    camera.Pubpoint);
                failureCount++;
            }
        }

        // Log summary for this cycle
        if (failureCount > 0)
        {
            // The warning appears after any failure at all; the information line is logged only
            // when every camera in the list was reported.
            logger.LogWarning("Camera status reporting completed with {SuccessCount} successes and {FailureCount} failures for broadcast {BroadcastId}", 
                successCount, failureCount, status.BroadcastId);
        }
        else
        {
            logger.LogInformation("Successfully reported status for all {CameraCount} cameras in broadcast {BroadcastId}", 
                cameras.Count, status.BroadcastId);
        }        
    }
}
