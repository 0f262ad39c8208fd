/*
 * Drives broadcast 1001 from start to finish. Each test builds ObsInstalls, a StandIn seeded from
 * them and a backend host from that StandIn. It connects the host to the hub, pushes hub commands
 * through StandIn, then checks three things: the currentState messages the hub recorded, the OBS
 * install state, and the status rows in the database. States returns those messages in arrival
 * order as JSON argument arrays, so a whole history compares with one Assert.Equal. Stop counts
 * the states already recorded and then waits for two more. Tests that query status rows empty
 * BroadcastStatus first, because the database file is shared.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Application.Common.Interfaces;
using Infrastructure.ObsController.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Backend.Tests;

/// <summary>
/// Broadcast commands pushed through the hub stand-in to a backend that drives OBS stand-ins for
/// the two cameras of broadcast 1001.
/// </summary>
public class BroadcastTests
{
    /// <summary>
    /// Each constant is the JSON text of one currentState argument array as States returns it. As
    /// StartThenStop asserts, a start yields Starting then Broadcasting, and a stop yields Stopping
    /// then Idle.
    /// </summary>
    private const string Starting = "[1,1001,2]", Broadcasting = "[1,1001,4]", Stopping = "[1,1001,1]", Idle = "[1,1001,0]";

    [Fact]
    public async Task StartThenStop()
    {
        // The using declarations dispose in reverse order: the host first, then StandIn, then the
        // OBS installs.
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = await Connected(standIn);
        // The single-row queries below fail on any row left by an earlier test.
        await ClearDatabase(host);

        await standIn.Push("startBroadcast", 1001);
        // States returns once at least two states are recorded, so a third state arriving early
        // would make this equality fail.
        Assert.Equal([Starting, Broadcasting], await States(standIn, 2));
        // State(0) and State(1) read the two installs, one per camera; a start must leave both
        // streaming.
        Assert.True((bool)obs.State(0)["streaming"]! && (bool)obs.State(1)["streaming"]!);
        // The camera status rows can land after the Broadcasting state. Waiting for both keeps the
        // stop from racing their insert.
        await WaitForStatusRows(host);

        await standIn.Push("stopBroadcast", 1001);
        Assert.Equal([Starting, Broadcasting, Stopping, Idle], await States(standIn, 4));
        Assert.False((bool)obs.State(0)["streaming"]! || (bool)obs.State(0)["recording"]!);
        // The cast to ObsService reaches StreamSources, which IVideoStreamService does not expose.
        // The list must be empty once the stop states are in.
        Assert.Empty(((ObsService)host.Services.GetRequiredService<IVideoStreamService>()).StreamSources);
        using var scope = host.Services.CreateScope();
        // SingleAsync fails on zero rows or on more than one, so the start and stop together must
        // leave exactly one broadcast row.
        var status = await scope.ServiceProvider.GetRequiredService<IDBContext>().BroadcastStatus.Include(s => s.BroadcastCameraStatus).SingleAsync();
        Assert.NotNull(status.BroadcastEnded);
        // Order() makes the check independent of the order in which the camera rows were stored.
        Assert.Equal(["council-cam1", "council-cam2"], status.BroadcastCameraStatus.Select(c => c.Pubpoint).Order());
    }

    [Fact]
    public async Task StatusOfBothCamerasInOneBatchIsOneBroadcast()
    {
        // This test uses no OBS installs and no hub connection; it calls the monitor service
        // directly.
        using var standIn = new StandIn();
        using var host = standIn.Host();
        await ClearDatabase(host);

        // Two entries with the same BroadcastId in one batch must become one BroadcastStatus with
        // two camera rows.
        await host.Services.GetRequiredService<IBroadcastMonitorService>().StoreBroadcastStatusBatch(
            [new() { BroadcastId = 1001, CategoryId = 1, Pubpoint = "council-cam1" }, new() { BroadcastId = 1001, CategoryId = 1, Pubpoint = "council-cam2" }],
            CancellationToken.None);

        using var scope = host.Services.CreateScope();
        var status = await scope.ServiceProvider.GetRequiredService<IDBContext>().BroadcastStatus.Include(s => s.BroadcastCameraStatus).SingleAsync();
        Assert.Equal(["council-cam1", "council-cam2"], status.BroadcastCameraStatus.Select(c => c.Pubpoint).Order());
    }

    [Fact]
    public async Task PauseAndResume()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = await Connected(standIn);
        await standIn.Push("startBroadcast", 1001);
        await States(standIn, 2);

        await standIn.Push("pauseBroadcast", 1001);
        // Skip(2) drops the two start states; a pause adds exactly the next two.
        Assert.Equal(["[1,1001,9]", "[1,1001,5]"], (await States(standIn, 4)).Skip(2));
        Assert.Equal("pause", (string?)obs.State(0)["scene"]);
        await standIn.Push("resumeBroadcast", 1001);
        // A resume adds one state and then Broadcasting again, and it sets the second install back
        // to the live scene.
        Assert.Equal(["[1,1001,8]", Broadcasting], (await States(standIn, 6)).Skip(4));
        Assert.Equal("live", (string?)obs.State(1)["scene"]);

        // Stop waits for the two stop states, so the host is disposed with the broadcast ended.
        await Stop(standIn, host);
    }

    [Fact]
    public async Task StartOutsideTheAllowedHoursIsRefused()
    {
        var now = DateTime.Now.TimeOfDay;
        // Later gives the time of day the given number of hours ahead, wrapped at 1440 minutes.
        // For example, at 23:30, Later(2) is (1410 + 120) % 1440 = 90 minutes, which prints as
        // 01:30:00.
        string Later(int hours) => TimeSpan.FromMinutes((now.TotalMinutes + hours * 60) % 1440).ToString(@"hh\:mm\:ss");
        using var obs = new ObsInstalls();
        // The seed first takes the OBS installs, then limits the first category to a window that
        // opens two hours from now and closes after three.
        using var standIn = new StandIn(seed =>
        {
            obs.Seed(seed);
            seed["categoryConfigurations"]![0]!["broadcastAllowedFrom"] = Later(2);
            seed["categoryConfigurations"]![0]!["broadcastAllowedTo"] = Later(3);
        });
        using var host = await Connected(standIn);

        await standIn.Push("startBroadcast", 1001);

        // The refused start reports a single state. The first install never writes its state file,
        // so OBS was not driven.
        Assert.Equal(["[1,1001,6]"], await States(standIn, 1));
        Assert.False(File.Exists(Path.Combine(obs.Roots[0], "state.json")));
    }

    [Fact]
    public async Task InactiveBroadcastDoesNotStart()
    {
        using var standIn = new StandIn();
        using var host = await Connected(standIn);

        // Broadcast 1002 gets the same single state that the start refused for its hours gets.
        await standIn.Push("startBroadcast", 1002);

        Assert.Equal(["[1,1002,6]"], await States(standIn, 1));
    }

    [Fact]
    public async Task StopOfABroadcastTheBackendNoLongerKnowsCleansUp()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        // With a zero cache timeout and the fault set below, the stop meets a 404 when it looks up
        // broadcast 1001.
        using var host = await Connected(standIn, new() { ["ConnectionOptions:CacheTimeoutInMinutes"] = "0" });
        await standIn.Push("startBroadcast", 1001);
        await States(standIn, 2);
        // From here on, StandIn answers 404 for that path.
        await standIn.Control.PostAsJsonAsync("/control/faults", new { path = "/api/broadcasts/1001", status = 404 });

        await standIn.Push("stopBroadcast", 1001);
        var service = (ObsService)host.Services.GetRequiredService<IVideoStreamService>();
        // The stop produces no state to wait on, so this polls the stream sources for up to 50 ×
        // 200 ms = 10 s.
        for (var i = 0; i < 50 && service.StreamSources.Count > 0; i++) await Task.Delay(200);

        Assert.Empty(service.StreamSources);
        Assert.Equal(Domain.Enums.BroadcastState.Idle, host.Services.GetRequiredService<IStateService>().GetState(1001).BroadcastState);
        // Only the two start states reach the hub; the stop reports none, yet the state service
        // still ends at Idle.
        Assert.Equal(2, (await States(standIn, 2)).Count);
    }

    [Fact]
    public async Task SceneChangeAndMeetingEventsReachTheLiveBroadcast()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = await Connected(standIn);
        await standIn.Push("startBroadcast", 1001);
        await States(standIn, 2);

        // The scene change lands on the second install, while the meeting and bookmark events
        // below move the first.
        await standIn.Push("changeScene", "speaker");
        await obs.WaitFor(1, s => (string?)s["scene"] == "speaker");
        Assert.Equal("speaker", (string?)obs.State(1)["scene"]);
        await standIn.Push("meetingEnded", new { broadcastId = 1001 });
        await obs.WaitFor(0, s => (string?)s["scene"] == "pause");
        Assert.Equal("pause", (string?)obs.State(0)["scene"]);
        await standIn.Push("meetingStarted", new { broadcastId = 1001 });
        await obs.WaitFor(0, s => (string?)s["scene"] == "live");
        Assert.Equal("live", (string?)obs.State(0)["scene"]);
        await standIn.Push("bookmarkStarted", new { broadcastId = 1001, bookmarkId = 7, isInternal = false });
        // Two bookmarks start, and the second is internal. The scene goes to pause, and it is back
        // on live once bookmark 8 stops.
        await standIn.Push("bookmarkStarted", new { broadcastId = 1001, bookmarkId = 8, isInternal = true });
        await obs.WaitFor(0, s => (string?)s["scene"] == "pause");
        Assert.Equal("pause", (string?)obs.State(0)["scene"]);
        await standIn.Push("bookmarkStopped", new { broadcastId = 1001, bookmarkId = 8 });
        await obs.WaitFor(0, s => (string?)s["scene"] == "live");
        Assert.Equal("live", (string?)obs.State(0)["scene"]);

        await Stop(standIn, host);
    }

    [Fact]
    public async Task StreamStopsByItselfWhenTheCategoryAutoStops()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(seed =>
        {
            obs.Seed(seed);
            // The autoStopMaxBroadcasDurationInMinutes key is written exactly as the settings
            // spell it. With a maximum of zero minutes, the first install stops streaming on its
            // own soon after the start.
            seed["categoryConfigurations"]![0]!["autoStopEnabled"] = true;
            seed["categoryConfigurations"]![0]!["autoStopMaxBroadcasDurationInMinutes"] = 0;
        });
        using var host = await Connected(standIn);

        await standIn.Push("startBroadcast", 1001);
        await States(standIn, 2);
        await obs.WaitFor(0, s => !(bool)s["streaming"]!);

        Assert.False((bool)obs.State(0)["streaming"]!);
        await Stop(standIn, host);
    }

    private static async Task<IHost> Connected(StandIn standIn, Dictionary<string, string?>? settings = null)
    {
        var host = standIn.Host(settings);
        // Asserting Succeeded makes a failed connection fail here rather than as a state timeout
        // later.
        Assert.True((await host.Services.GetRequiredService<ISignalRService>().ConnectAsync()).Succeeded);
        return host;
    }

    /// <summary>The states the hub received, once there are at least that many.</summary>
    private static async Task<List<string>> States(StandIn standIn, int count)
    {
        // The hub records hold other messages too, such as pongs, so only currentState entries are
        // counted.
        var states = await standIn.WaitFor("hub", r => r.Count(x => (string?)x!["name"] == "currentState") >= count, 30);
        // Each argument array is turned into compact JSON text, for example [1,1001,4], to compare
        // with the constants.
        return states.Where(x => (string?)x!["name"] == "currentState").Select(x => x!["data"]!["args"]!.ToJsonString()).ToList();
    }

    private static async Task Stop(StandIn standIn, IHost host)
    {
        // A count of zero returns at once with everything recorded so far. After a start, before
        // is 2, so the wait is for 4 states.
        var before = (await States(standIn, 0)).Count;
        await standIn.Push("stopBroadcast", 1001);
        await States(standIn, before + 2);
    }

    private static async Task ClearDatabase(IHost host)
    {
        using var scope = host.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<IDBContext>();
        // This removes only BroadcastStatus rows.
        db.BroadcastStatus.RemoveRange(db.BroadcastStatus);
        await db.SaveChangesAsync();
    }

    private static async Task WaitForStatusRows(IHost host)
    {
        // This polls for up to 10 s. If the count never reaches two it returns without failing,
        // and the assertions after the stop catch it.
        for (var i = 0; i < 50; i++)
        {
            using var scope = host.Services.CreateScope();
            if (await scope.ServiceProvider.GetRequiredService<IDBContext>().BroadcastCameraStatus.CountAsync() == 2) return;
            await Task.Delay(200);
        }
    }
}
