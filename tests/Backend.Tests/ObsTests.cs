using System.Diagnostics;
using System.Text.Json.Nodes;
using Application.Common.Interfaces;
using Domain.Entities;
using Domain.Events;
using Infrastructure.ObsController.Interfaces;
using Infrastructure.ObsController.Models;
using Infrastructure.ObsController.Service;
using MediatR;
using OBSWebsocketDotNet;
using Microsoft.Extensions.DependencyInjection;

namespace Backend.Tests;

/// <summary>
/// The video stream service driving OBS Studio stand-ins, one per camera of broadcast 1001.
/// </summary>
public class ObsTests
{
    private const int Broadcast = 1001;

    [Fact]
    public async Task TwoCamerasAreConfiguredStartedAndConnected()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(seed =>
        {
            obs.Seed(seed);
            // Only the second camera requires websocket authentication, which the config check
            // below expects.
            seed["broadcasts"]![0]!["cameras"]![1]!["obsWebsocketAuthRequired"] = true;
        });
        using var host = standIn.Host(new()
        {
            ["ConnectionOptions:Obs:WebsocketPassword"] = "secret",
            // Camera 2's own device is gone; the device of its name takes its place.
            ["ConnectionOptions:Obs:CameraAudioDevices:Camera 2:PreferredDeviceId"] = "gone",
            ["ConnectionOptions:Obs:CameraAudioDevices:Camera 2:PreferredDeviceName"] = "Line In",
            ["ConnectionOptions:Obs:CameraAudioDevices:Camera 2:AutoFixDeviceId"] = "true",
        });
        // The concrete type is needed to read StreamSources and the process ids.
        var service = (ObsService)host.Services.GetRequiredService<IVideoStreamService>();

        await service.InitializeStreamSourcesAsync(await ObsInstalls.StreamSources(host, Broadcast), CancellationToken.None);

        Assert.Equal([11, 12], service.StreamSources.Select(s => s.CameraId));
        // GetProcessById throws when no such process exists, so this proves each source holds a
        // live process.
        Assert.All(service.StreamSources, s => Assert.True(Process.GetProcessById(s.ProcessId).ProcessName.Length > 0));
        for (var camera = 0; camera < 2; camera++)
        {
            var websocket = JsonNode.Parse(obs.Config(camera, "plugin_config/obs-websocket/config.json"))!;
            Assert.Equal(obs.Ports[camera], (int)websocket["server_port"]!);
            // Authentication is required for camera index 1 only, matching the seed change above.
            Assert.Equal(camera == 1, (bool)websocket["auth_required"]!);
            var streamService = JsonNode.Parse(obs.Config(camera, "basic/profiles/ABS/service.json"))!["settings"]!;
            Assert.Equal("rtmp://127.0.0.1:1935/live", (string?)streamService["server"]);
            // Each camera's stream key is its publishing point, council-cam1 and council-cam2.
            Assert.Equal($"council-cam{camera + 1}", (string?)streamService["key"]);
            Assert.Contains("FPSInt=25", obs.Config(camera, "basic/profiles/ABS/basic.ini"));
            Assert.Contains("RecordWhenStreaming=true", obs.Config(camera, "global.ini"));
            // Camera 1 keeps the default device. For camera 2, the preferred id "gone" is replaced
            // by the id found for the device named Line In.
            Assert.Equal(camera == 0 ? "default" : "{0.0.1.00000000}.{8d1e4c33-5a2b-4f6e-b7c8-1a9d0e2f3b02}",
                (string?)JsonNode.Parse(obs.Config(camera, "basic/scenes/ABS.json"))!["AuxAudioDevice1"]!["settings"]!["device_id"]);
        }

        await service.CloseStreamSourcesAsync(Broadcast, CancellationToken.None);
        // Closing the broadcast removes every one of its sources from the service.
        Assert.Empty(service.StreamSources);
    }

    [Fact]
    public async Task StatisticsArePublishedWithFiguresFromObs()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        var probe = new StatusProbe();
        using var host = standIn.Host(services: s => s.AddSingleton<INotificationHandler<BroadcastStatusEvent>>(probe));
        var service = host.Services.GetRequiredService<IVideoStreamService>();
        await service.InitializeStreamSourcesAsync(await ObsInstalls.StreamSources(host, Broadcast), CancellationToken.None);

        // Streaming starts with a null second argument; the statistics then come from polling OBS.
        await service.StartStreamAsync(Broadcast, null, CancellationToken.None);
        // Waits for a status event with frames sent, since early events can precede any streaming
        // output.
        var statistics = await probe.Next(s => s.Streaming.IsStreaming && s.Streaming.TotalFrames > 0);

        Assert.Equal(Broadcast, statistics.BroadcastId);
        Assert.Equal(25, statistics.Application.FPS);
        Assert.Equal("30.0.0", statistics.Application.StudioVersion);
        Assert.Equal("live", statistics.Streaming.CurrentScene);
        Assert.True(statistics.Streaming.BytesSent > 0 && statistics.Recording.IsRecording);
        await service.CloseStreamSourcesAsync(Broadcast, CancellationToken.None);
    }

    [Fact]
    public async Task RunningObsIsReused()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = standIn.Host();
        var sources = await ObsInstalls.StreamSources(host, Broadcast);
        // The configuration is written first, so the hand-started OBS listens on the websocket
        // port the service will use.
        await host.Services.GetRequiredService<IObsConfigurationService>().WriteConfiguration(sources[0], CancellationToken.None);
        using var running = Process.Start(new ProcessStartInfo(obs.Exe(0)) { RedirectStandardOutput = true })!;
        for (var i = 0; i < 50 && !File.Exists(Path.Combine(obs.Roots[0], "state.json")); i++) await Task.Delay(200);
        await Task.Delay(1000);
        var service = (ObsService)host.Services.GetRequiredService<IVideoStreamService>();

        await service.InitializeStreamSourcesAsync([sources[0]], CancellationToken.None);

        // The service took over the running process instead of starting another.
        Assert.Equal(running.Id, service.StreamSources.Single().ProcessId);
        await service.CloseStreamSourcesAsync(Broadcast, CancellationToken.None);
        // Closing ends even the process the service did not start.
        Assert.True(running.WaitForExit(10000));
    }

    [Fact]
    public async Task CameraWithoutObsFails()
    {
        // The only camera has a port but no OBS file name.
        using var standIn = new StandIn(seed => seed["broadcasts"]![0]!["cameras"] = JsonNode.Parse("[{ \"id\": 11, \"name\": \"Camera 1\", \"obsPort\": 4461, \"active\": true }]"));
        using var host = standIn.Host();

        var error = await Assert.ThrowsAsync<Exception>(async () =>
            await host.Services.GetRequiredService<IVideoStreamService>().InitializeStreamSourcesAsync(await ObsInstalls.StreamSources(host, Broadcast), CancellationToken.None));

        Assert.Equal("OBSFilename is not set for the camera.", error.Message);
    }

    [Fact]
    public async Task ConnectToAnObsThatIsNotThereFails()
    {
        // The free port was just released, so the test expects nothing listening on it.
        var connect = new ObsConnector(new OBSWebsocket()).ConnectAsync($"ws://127.0.0.1:{StandIn.FreePort()}", "");

        // WaitAsync caps the attempt at 10 seconds; a timeout raises a different exception type
        // and fails the test.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => connect.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.StartsWith("Connecting to OBS failed", error.Message);
    }

    private sealed class StatusProbe : INotificationHandler<BroadcastStatusEvent>
    {
        private readonly List<StreamStatistics> received = new();

        public Task Handle(BroadcastStatusEvent notification, CancellationToken cancellationToken)
        {
            // The lock guards against handlers adding while Next reads on another thread.
            lock (received) received.Add(notification.Statistics);
            return Task.CompletedTask;
        }

        public async Task<StreamStatistics> Next(Func<StreamStatistics, bool> condition)
        {
            // 100 checks, 200 ms apart, give about 20 seconds.
            for (var i = 0; i < 100; i++)
            {
                lock (received)
                {
                    // Returns the earliest received match, not the latest.
                    if (received.FirstOrDefault(condition) is { } found) return found;
                }

                await Task.Delay(200);
            }

            throw new TimeoutException("No statistics of that kind were published.");
        }
    }
}
