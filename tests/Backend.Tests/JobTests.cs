using System.IO.Compression;
using System.Text.Json.Nodes;
using Application.Common.Interfaces;
using Application.Constants.Shared;
using Application.Jobs;
using Domain.Entities.Database;
using Domain.Events;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Quartz;
using Quartz.Impl.Matchers;

namespace Backend.Tests;

/// <summary>
/// The jobs that the start-up handler schedules, each fired at once through the scheduler.
/// </summary>
public class JobTests
{
    [Fact]
    public async Task StatusReportsOfAnOpenBroadcastReachTheBackend()
    {
        using var standIn = new StandIn();
        using var host = standIn.Host();
        // Broadcast status and settings are cleared first, so rows left by earlier tests cannot
        // add reports of their own.
        await WithDatabase(host, async db =>
        {
            // One broadcast with one streaming camera; the camera report below is built from this
            // camera row and its parent broadcast.
            db.BroadcastStatus.Add(new BroadcastStatus
            {
                BroadcastId = 1001, CategoryId = 1, CpuUsage = 12, BroadcastStarted = DateTime.Now,
                BroadcastCameraStatus = [new BroadcastCameraStatus { Pubpoint = "council-cam1", CameraId = 11, IsStreaming = true, StreamBytesSent = 4096000, StreamDuration = 8000 }]
            });
            await db.SaveChangesAsync();
        });

        // Nothing runs on its own schedule after Start, so each job runs exactly when fired below.
        await using var started = await Started.Start(host);
        await started.Fire(nameof(ComputerStatusJob));
        await started.Fire(nameof(CameraStatusJob));

        // One report per fired job is expected. WaitFor returns the list even after its timeout,
        // so a missing report shows up as a failing Single below.
        var reports = await standIn.WaitFor("report", r => r.Count == 2);
        var computer = reports.Single(r => (string?)r!["name"] == "computer")!["data"]!;
        var camera = reports.Single(r => (string?)r!["name"] == "camera")!["data"]!;
        Assert.Equal(12, (int)computer["cpuUsed"]!);
        Assert.Equal("council-cam1", (string?)camera["pubPoint"]);
        Assert.Equal(1001, (int)camera["broadcastId"]!);
        // 4,096,000 bytes in 8 seconds.
        Assert.Equal(512000, (int)camera["bytesPerSecond"]!);
        // 512,000 bytes per second times 8 is 4,096,000 bits, divided by 1024 gives 4000, so kbit
        // here counts 1024 bits.
        Assert.Equal(4000, (int)camera["kbitPerSecond"]!);
    }

    [Fact]
    public async Task OsVersionChangeIsNotifiedOnce()
    {
        using var standIn = new StandIn();
        // The notification is enabled as the first configured notification entry.
        using var host = standIn.Host(new()
        {
            ["CommunicationApi:Notifications:0:Name"] = "OS_VERSION_CHANGE",
            ["CommunicationApi:Notifications:0:Enabled"] = "true",
        });
        // The empty action only clears settings, so no OsVersion row exists and the first run sees
        // a changed version.
        await WithDatabase(host, _ => Task.CompletedTask);
        await host.Services.GetRequiredService<ISignalRService>().ConnectAsync();

        await using var started = await Started.Start(host);
        await started.Fire(nameof(OsVersionJob));
        await standIn.WaitFor("mail", r => r.Count == 1);
        // The version is recorded after the mail goes out.
        for (var i = 0; i < 50 && !await Recorded(host); i++) await Task.Delay(200);
        // The second run finds the version it recorded, so it is expected to send nothing.
        await started.Fire(nameof(OsVersionJob));
        // A fixed wait, because the absence of a second message cannot be polled for.
        await Task.Delay(2000);

        var notifications = (await standIn.Received("hub")).Where(r => (string?)r!["name"] == "notification").ToList();
        Assert.Single(notifications);
        // The second argument of the hub call carries the notification code.
        Assert.Equal("OS_VERSION_CHANGED", (string?)notifications[0]!["data"]!["args"]![1]);
        Assert.Single(await standIn.Received("mail"));
        // clear is false so the recorded row is read rather than deleted.
        await WithDatabase(host, async db => Assert.NotNull((await db.Settings.SingleAsync(s => s.Key == "OsVersion")).Value), clear: false);
    }

    [Fact]
    public async Task FileCleanerArchivesAndDeletesOnlyWhatTheRulesSelect()
    {
        var folder = Directory.CreateTempSubdirectory("abs-files-").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        // Writes a file whose content is its own name and backdates its last write time by the
        // given days.
        string File(string name, int daysOld)
        {
            var path = Path.Combine(folder, name);
            System.IO.File.WriteAllText(path, name);
            System.IO.File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
            return path;
        }

        // Against 30 days to keep: old.mkv is archived and deleted, new.mkv is too young, old.log
        // is deleted unarchived, old.txt has a disabled rule, and sub/old.mkv is out of reach of a
        // non-recursive rule.
        var oldRecording = File("old.mkv", 40);
        var newRecording = File("new.mkv", 1);
        var oldLog = File("old.log", 40);
        var oldOther = File("old.txt", 40);
        var oldInSubfolder = File("sub/old.mkv", 40);
        using var standIn = new StandIn(seed =>
        {
            // The category configuration's own switch must be on besides the host option set
            // below.
            seed["categoryConfigurations"]![0]!["fileCleanerEnabled"] = true;
            // The folder is written through JsonValue so backslashes and quotes in a temp path
            // stay valid JSON.
            seed["fileCleanerRules"] = JsonNode.Parse($$"""
                [
                  { "id": 1, "configurationId": 1, "directory": {{JsonValue.Create(folder).ToJsonString()}}, "fileExtension": ".mkv", "archiveFileName": "recordings.zip", "daysToKeep": 30, "delete": true, "archive": true, "recursive": false, "enabled": true },
                  { "id": 2, "configurationId": 1, "directory": {{JsonValue.Create(folder).ToJsonString()}}, "fileExtension": ".log", "daysToKeep": 30, "delete": true, "archive": false, "recursive": false, "enabled": true },
                  { "id": 3, "configurationId": 1, "directory": {{JsonValue.Create(folder).ToJsonString()}}, "fileExtension": ".txt", "daysToKeep": 30, "delete": true, "archive": false, "recursive": false, "enabled": false }
                ]
                """);
        });
        using var host = standIn.Host(new() { ["ConnectionOptions:FileCleaner:Enabled"] = "true" });

        await using var started = await Started.Start(host);
        await started.Fire(nameof(FileCleanerJob));
        // Waits up to 10 seconds, using the log file's removal as the sign that the job has run.
        for (var i = 0; i < 50 && System.IO.File.Exists(oldLog); i++) await Task.Delay(200);

        Assert.False(System.IO.File.Exists(oldRecording));
        Assert.False(System.IO.File.Exists(oldLog));
        Assert.True(System.IO.File.Exists(newRecording));
        Assert.True(System.IO.File.Exists(oldOther));
        Assert.True(System.IO.File.Exists(oldInSubfolder));
        using var archive = ZipFile.OpenRead(Path.Combine(folder, "recordings.zip"));
        // The archive holds only the one old recording, stored under its bare file name.
        Assert.Equal(["old.mkv"], archive.Entries.Select(e => e.FullName));
    }

    [Fact]
    public async Task LostInternetAccessIsPublished()
    {
        using var standIn = new StandIn();
        var probe = new InternetProbe();
        // The access check is pointed at loopback port 1, where the test expects nothing to
        // answer.
        using var host = standIn.Host(
            new() { ["ConnectionOptions:BaseAddress"] = "http://127.0.0.1:1", ["ConnectionOptions:CheckInternetAccess:Enabled"] = "true" },
            services => services.AddSingleton<INotificationHandler<InternetAccessLostEvent>>(probe));

        // The service is started directly, without the scheduler or the start-up event.
        await host.Services.GetRequiredService<IInternetAccessService>().StartAsync(CancellationToken.None);

        // The 20-second delay acts as a timeout; the test passes only if the lost event arrived
        // first.
        Assert.True(await Task.WhenAny(probe.Lost.Task, Task.Delay(20000)) == probe.Lost.Task);
    }

    /// <summary>
    /// Registered as a singleton handler, so MediatR hands this instance every published lost
    /// event.
    /// </summary>
    private sealed class InternetProbe : INotificationHandler<InternetAccessLostEvent>
    {
        public TaskCompletionSource Lost { get; } = new();

        public Task Handle(InternetAccessLostEvent notification, CancellationToken cancellationToken)
        {
            // TrySetResult keeps repeated events from throwing once the task has completed.
            Lost.TrySetResult();
            return Task.CompletedTask;
        }
    }

    /// <summary>The backend's services started as at start-up; disposing shuts the scheduler down.</summary>
    private sealed class Started : IAsyncDisposable
    {
        private readonly IScheduler scheduler;

        private Started(IScheduler scheduler) => this.scheduler = scheduler;

        public static async Task<Started> Start(IHost host)
        {
            // The jobs run every minute at second 0; the start is kept clear of that.
            if (DateTime.Now.Second >= 57)
            {
                // At second 58 this waits 3 seconds, starting at about second 1 of the next
                // minute.
                await Task.Delay(TimeSpan.FromSeconds(61 - DateTime.Now.Second));
            }

            // The start-up handler schedules the jobs in response to this event.
            await host.Services.GetRequiredService<IMediator>().Publish(new ApplicationStartedEvent { ApplicationContext = RunningContext.Console });
            // The internet-access service is stopped here, so only the fired jobs act during the
            // test.
            await host.Services.GetRequiredService<IInternetAccessService>().StopAsync(CancellationToken.None);
            var scheduler = await host.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
            // The jobs' own schedules wait, so that only the test fires them.
            foreach (var trigger in await scheduler.GetTriggerKeys(GroupMatcher<TriggerKey>.AnyGroup()))
            {
                await scheduler.PauseTrigger(trigger);
            }

            return new Started(scheduler);
        }

        /// <summary>
        /// TriggerJob runs the job once even while its triggers are paused; the key is the job
        /// class name in the default group.
        /// </summary>
        public async Task Fire(string job) => await scheduler.TriggerJob(new JobKey(job));

        /// <summary>
        /// Passing true makes shutdown wait for running jobs to finish.
        /// </summary>
        public async ValueTask DisposeAsync() => await scheduler.Shutdown(true);
    }

    /// <summary>
    /// A new scope on each poll gives a fresh context that sees rows saved by the job.
    /// </summary>
    private static async Task<bool> Recorded(IHost host)
    {
        using var scope = host.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IDBContext>().Settings.AnyAsync(s => s.Key == "OsVersion");
    }

    /// <summary>Runs an action on the backend's database, emptied of broadcasts and settings first.</summary>
    private static async Task WithDatabase(IHost host, Func<IDBContext, Task> action, bool clear = true)
    {
        using var scope = host.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<IDBContext>();
        if (clear)
        {
            // Both sets are removed in one save before the action runs.
            db.BroadcastStatus.RemoveRange(db.BroadcastStatus);
            db.Settings.RemoveRange(db.Settings);
            await db.SaveChangesAsync();
        }

        await action(db);
    }
}
