/*
 * Keeps the database record of open broadcasts and their per-pubpoint camera rows, where a
 * broadcast counts as open while its BroadcastEnded is null. StoreBroadcastStatusBatch folds a
 * list of statistics into these rows, adding a broadcast or camera row the first time it is seen
 * and overwriting live values after that. MarkBroadcastAsStopped closes the open row and resets
 * its cameras, so the next batch for the same broadcast id starts a new row. Each call opens its
 * own DI scope and resolves a fresh IDBContext, so calls share no tracked entities and the context
 * is disposed when the call returns.
 */
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Entities.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Monitor.Service;

public class BroadcastMonitorService : IBroadcastMonitorService
{
    /// <summary>
    /// Only used to create a scope per call; the IDBContext is taken from that scope rather than
    /// injected.
    /// </summary>
    private readonly IServiceProvider serviceProvider;

    public BroadcastMonitorService(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public async Task MarkBroadcastAsStopped(int broadcastId, CancellationToken cancellationToken)
    {
        using var scope = serviceProvider.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<IDBContext>();

        // Include loads the camera rows so the loop below can reset them; if there is no open row
        // for this id, the method saves nothing and returns quietly.
        var broadcast = await context.BroadcastStatus.Include(bs => bs.BroadcastCameraStatus)
            .FirstOrDefaultAsync(b => b.BroadcastId == broadcastId && b.BroadcastEnded == null, cancellationToken);

        if (broadcast != null)
        {
            _ = broadcast.BroadcastCameraStatus.Count;
            
            // Setting the end time is what closes the row: it no longer matches the BroadcastEnded
            // == null filter used by both methods here and by camera reporting.
            broadcast.BroadcastEnded = DateTime.Now;
            broadcast.CpuUsage = 0;
            broadcast.MemoryUsage = 0;
            broadcast.FPS = 0;

            //Wipe all pubpoints
            foreach (var pubpoint in broadcast.BroadcastCameraStatus)
            {
                pubpoint.IsRecording = false;
                pubpoint.IsStreaming = false;
                pubpoint.IsPaused = false;
                pubpoint.CurrentScene = null;
            }
            
            // One save writes the closed broadcast and every reset camera row together.
            await context.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Items are applied in list order and the whole batch is written by one SaveChangesAsync at
    /// the end, so if that save throws nothing from the batch is stored; an empty list saves
    /// nothing.
    /// </summary>
    public async Task StoreBroadcastStatusBatch(List<StreamStatistics> streamStatisticsList, CancellationToken cancellationToken)
    {
        try
        {
            using var scope = serviceProvider.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<IDBContext>();


            // Rows added earlier in this loop are not yet saved, so a broadcast is first looked
            // up among the context's own rows; a second item for the same new broadcast then
            // finds the row the first one added.
            foreach (var streamStatistics in streamStatisticsList)
            {
                // Find or create BroadcastStatus
                var broadcast = context.BroadcastStatus.Local.FirstOrDefault(b => b.BroadcastId == streamStatistics.BroadcastId && b.BroadcastEnded == null)
                    ?? await context.BroadcastStatus.Include(bs => bs.BroadcastCameraStatus)
                    .FirstOrDefaultAsync(b => b.BroadcastId == streamStatistics.BroadcastId && b.BroadcastEnded == null, cancellationToken);

                // A new row takes CategoryId, start time and the three version strings from the
                // first item seen for that broadcast; later items never change them.
                if (broadcast == null)
                {
                    broadcast = new BroadcastStatus
                    {
                        BroadcastId = streamStatistics.BroadcastId,
                        CategoryId = streamStatistics.CategoryId,
                        BroadcastStarted = DateTime.Now,
                        CpuUsage = streamStatistics.Application.CpuUsage,
                        MemoryUsage = streamStatistics.Application.MemoryUsage,
                        FPS = streamStatistics.Application.FPS,
                        DisplayVersion = streamStatistics.Application.DisplayVersion,
                        StudioVersion = streamStatistics.Application.StudioVersion,
                        PluginVersion = streamStatistics.Application.PluginVersion,
                        BroadcastCameraStatus = []
                    };

                    context.BroadcastStatus.Add(broadcast);
                }
                else
                {
                    // Update existing broadcast
                    broadcast.CpuUsage = streamStatistics.Application.CpuUsage;
                    broadcast.MemoryUsage = streamStatistics.Application.MemoryUsage;
                    // For an existing broadcast only CPU, memory and FPS are overwritten, so with
                    // several items for one broadcast the last item's values are kept.
                    broadcast.FPS = streamStatistics.Application.FPS;
                }

                // Find or create BroadcastCameraStatus
                var cameraStatus = broadcast.BroadcastCameraStatus.FirstOrDefault(x => x.Pubpoint == streamStatistics.Pubpoint);

                // The match is done in memory against the loaded or newly built collection, by
                // pubpoint only.
                if (cameraStatus == null)
                {
                    cameraStatus = new BroadcastCameraStatus
                    {
                        BroadcastStatus = broadcast,
                        Pubpoint = streamStatistics.Pubpoint,
                        IsRecording = streamStatistics.Recording.IsRecording,
                        IsStreaming = streamStatistics.Streaming.IsStreaming,
                        IsPaused = streamStatistics.Streaming.IsPaused,
                        StreamDuration = streamStatistics.Streaming.Duration,
                        StreamBytesSent = streamStatistics.Streaming.BytesSent,
                        StreamSkippedFrames = streamStatistics.Streaming.SkippedFrames,
                        StreamTotalFrames = streamStatistics.Streaming.TotalFrames,
                        CurrentScene = streamStatistics.Streaming.CurrentScene,
                        CameraId = streamStatistics.CameraId
                    };

                    // Adding to the navigation collection as well as the set means a later item
                    // with the same pubpoint in this batch finds this row and updates it instead
                    // of adding a duplicate.
                    broadcast.BroadcastCameraStatus.Add(cameraStatus);
                    context.BroadcastCameraStatus.Add(cameraStatus);
                }
                else
                {
                    // Update existing camera status
                    cameraStatus.IsRecording = streamStatistics.Recording.IsRecording;
                    cameraStatus.IsStreaming = streamStatistics.Streaming.IsStreaming;
                    cameraStatus.IsPaused = streamStatistics.Streaming.IsPaused;
                    cameraStatus.StreamDuration = streamStatistics.Streaming.Duration;
                    cameraStatus.StreamBytesSent = streamStatistics.Streaming.BytesSent;
                    cameraStatus.StreamSkippedFrames = streamStatistics.Streaming.SkippedFrames;
                    cameraStatus.StreamTotalFrames = streamStatistics.Streaming.TotalFrames;
                    // CameraId is set only when the row is created and is not updated here.
                    cameraStatus.CurrentScene = streamStatistics.Streaming.CurrentScene;
                }
            }

            // The single save inserts new broadcasts before their camera rows, since each camera
            // row references its BroadcastStatus object rather than an id.
            await context.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException)
        {
            throw; // Re-throw for proper error handling in caller
        }
        catch (Exception)
        {
            throw; // Re-throw for proper error handling in caller
        }
    }
}
