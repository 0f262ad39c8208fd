/*
 * Checks the device side: seats activated over the hub, over the named pipe and as an in-process
 * event. Each moves the OBS scene, the camera preset and the microphone. The file also covers NDI
 * PTZ commands and the USB lamp. Camera and microphone requests go to StandIn's own address and
 * are read back from its camera and microphone records. NDI calls are read from NDIlib.Calls and
 * the lamp from DelcomLamp.State, both of which outlive a single test. Automatic is the
 * configuration that switches the automatic camera and microphone on; with the default settings a
 * seat moves nothing. Live gives the tests a host whose broadcast 1001 is already broadcasting.
 */
using System.Diagnostics;
using System.IO.Pipes;
using Application.Common.Interfaces;
using Domain.Events;
using HidLibrary;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NewTek;

namespace Backend.Tests;

/// <summary>
/// Seats, NDI cameras and the USB lamp, driven from the hub and the named pipe.
/// </summary>
public class DeviceTests
{
    /// <summary>
    /// The keys are configuration paths and the values are strings. The same dictionary serves as
    /// host settings and, through EditionTests.Install, as appsettings.json entries for a
    /// separately started edition.
    /// </summary>
    private static readonly Dictionary<string, string?> Automatic = new()
    {
        ["ConnectionOptions:AutomaticCameraController:AutomaticCameraEnabled"] = "true",
        ["ConnectionOptions:AutomaticCameraController:AutomaticMicrophoneEnabled"] = "true",
        ["ConnectionOptions:AutomaticCameraController:AutomaticCameraChangeDelay"] = "0",
        ["ConnectionOptions:AutomaticCameraController:CameraController:CameraEnabled"] = "true",
        ["ConnectionOptions:AutomaticCameraController:AudioController:AudioEnabled"] = "true",
        ["ConnectionOptions:AutomaticCameraController:AudioController:MicrophoneControllerPassword"] = "mic-password",
    };

    [Fact]
    public async Task SeatOverTheHubMovesCameraSceneAndMicrophone()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = await Live(standIn, Automatic);

        // The arguments are the broadcast, the camera address, the camera preset, the microphone
        // controller address and the microphone id, matching the SeatActivatedEvent fields below.
        await standIn.Push("activateSeat", 1001, standIn.BaseAddress, "3", standIn.BaseAddress, "5");
        await obs.WaitFor(1, s => (string?)s["scene"] == "speaker");
        Assert.Equal("speaker", (string?)obs.State(1)["scene"]);
        // Exactly one camera request is sent, and its body is the preset.
        Assert.Equal("3", (string?)(await standIn.WaitFor("camera", r => r.Count == 1)).Single()!["data"]);
        Assert.Equal("unmute", (string?)(await standIn.WaitFor("microphone", r => r.Count == 1)).Single()!["name"]);

        await standIn.Push("deactivateSeat", 1001, standIn.BaseAddress, "3", standIn.BaseAddress, "5");
        await obs.WaitFor(1, s => (string?)s["scene"] == "live");
        Assert.Equal("live", (string?)obs.State(1)["scene"]);
        // A deactivation leaves the scene live again and sends a second microphone request, a
        // mute.
        Assert.Equal("mute", (string?)(await standIn.WaitFor("microphone", r => r.Count == 2))[1]!["name"]);

        // A paused broadcast stays on its pause scene; the camera and the microphone still follow.
        await standIn.Push("pauseBroadcast", 1001);
        // This waits for the pause state, which is the second state of a pause.
        await standIn.WaitFor("hub", r => r.Any(x => x!["data"]!["args"]!.ToJsonString() == "[1,1001,5]"), 30);
        // The event is published through MediatR rather than the hub. Publish awaits its handlers,
        // so the checks that follow read the records without polling.
        await host.Services.GetRequiredService<IMediator>().Publish(new SeatActivatedEvent
        {
            BroadcastId = 1001, CameraUri = standIn.BaseAddress, CameraPreset = "4", MicrophoneControllerUri = standIn.BaseAddress, MicrophoneId = "5",
        });
        // The second install stays on pause, although the camera gets preset 4 and the microphone
        // a third request, an unmute.
        Assert.Equal("pause", (string?)obs.State(1)["scene"]);
        Assert.Equal("4", (string?)(await standIn.Received("camera"))[1]!["data"]);
        Assert.Equal("unmute", (string?)(await standIn.Received("microphone"))[2]!["name"]);
        // The stop is pushed but not awaited; disposal follows.
        await standIn.Push("stopBroadcast", 1001);
    }

    [Fact]
    public async Task SeatOverTheNamedPipeReachesCameraAndMicrophone()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        // Pipe commands carry no addresses, so the copied edition gets Automatic plus camera and
        // microphone addresses that point at StandIn.
        var folder = EditionTests.Install(standIn, "Application.Console", categories: [1], new(Automatic)
        {
            ["ConnectionOptions:AutomaticCameraController:CameraController:CameraUri"] = standIn.BaseAddress,
            ["ConnectionOptions:AutomaticCameraController:AudioController:MicrophoneControllerUri"] = standIn.BaseAddress,
        });
        // The process runs from its own folder with no arguments, and its output goes to out.log,
        // which WaitForLog reads.
        using var process = StandIn.Start(Path.Combine(folder, "Application.Console.dll"), "", folder, Path.Combine(folder, "out.log"));
        try
        {
            // Any failed step throws out to the finally block, so the process is always ended.
            await SeatOverThePipe(standIn, obs, folder);
        }
        finally
        {
            // OBS, which a failed step leaves running, holds the output open, so the wait is for
            // the exit alone.
            Process.Start("kill", $"-TERM {process.Id}")!.WaitForExit();
            process.WaitForExit(30000);
        }
    }

    /// <summary>
    /// WaitForLog counts this line: each time the line appears, the server is ready for one more
    /// client.
    /// </summary>
    private const string Serving = "Pipe server initiated and waiting for connection";

    private static async Task SeatOverThePipe(StandIn standIn, ObsInstalls obs, string folder)
    {
        // Commands are sent only once the edition is connected to the hub and its pipe server has
        // started.
        await EditionTests.WaitForConnection(standIn);
        await EditionTests.WaitForLog(folder, "Starting named pipe server");
        await standIn.Push("startBroadcast", 1001);
        await obs.WaitFor(0, s => (bool)s["streaming"]!);

        // A command without its preset, microphone and broadcast moves nothing.
        Assert.Equal("200 OK: ACTIVATE", await Pipe("ACTIVATE"));
        // The pipe has one instance, so the next client waits until the server has made its next.
        await EditionTests.WaitForLog(folder, Serving, 2);
        // The reply echoes the command after 200 OK. The numbers are preset 3, microphone 5 and
        // broadcast 1001.
        Assert.Equal("200 OK: ACTIVATE 3 5 1001", await Pipe("ACTIVATE 3 5 1001"));
        await obs.WaitFor(0, s => (string?)s["scene"] == "speaker");
        Assert.Equal("speaker", (string?)obs.State(0)["scene"]);
        // In this edition the pipe seat moves the first install's scene.
        Assert.Equal("3", (string?)(await standIn.WaitFor("camera", r => r.Count == 1)).Single()!["data"]);
        Assert.Equal("5", (string?)(await standIn.WaitFor("microphone", r => r.Count == 1)).Single()!["data"]);
        // Two waits have passed so far, so the third server line means the deactivation can
        // connect.
        await EditionTests.WaitForLog(folder, Serving, 3);
        Assert.Equal("200 OK: DEACTIVATE 3 5 1001", await Pipe("DEACTIVATE 3 5 1001"));
        Assert.Equal("mute", (string?)(await standIn.WaitFor("microphone", r => r.Count == 2))[1]!["name"]);

        await standIn.Push("stopBroadcast", 1001);
        await obs.WaitFor(0, s => !(bool)s["streaming"]!);
    }

    [Fact]
    public async Task SeatDoesNothingWithTheGatesOff()
    {
        // This test uses the default settings, without Automatic, and does not assert the
        // connection result.
        using var standIn = new StandIn();
        using var host = standIn.Host();
        await host.Services.GetRequiredService<ISignalRService>().ConnectAsync();

        await standIn.Push("activateSeat", 1001, standIn.BaseAddress, "3", standIn.BaseAddress, "5");
        // The pong marks the end of processing: once the one hub record exists, a further 500 ms
        // gives any late device request time to show up.
        await standIn.Push("getPong", 1);
        await standIn.WaitFor("hub", r => r.Count == 1);
        await Task.Delay(500);

        Assert.Empty(await standIn.Received("camera"));
        Assert.Empty(await standIn.Received("microphone"));
    }

    [Fact]
    public async Task NdiCommandsReachOnlyFoundPtzSources()
    {
        using var standIn = new StandIn();
        // The scan is given 1000 ms to find sources. Calls from earlier tests remain in the shared
        // list, so only entries after before are counted.
        using var host = standIn.Host(new() { ["NDIApi:Enabled"] = "true" });
        await host.Services.GetRequiredService<ISignalRService>().ConnectAsync();
        using var scan = new CancellationTokenSource();
        await host.Services.GetRequiredService<INDICameraService>().StartNetworkScanner(scan.Token);
        await Task.Delay(1000);
        var before = NDIlib.Calls.Count;

        // Of the four commands, only those to ports 5961 and 5962 appear in the expected calls.
        // The one PTZ command appears there as two calls, pan with tilt and then zoom.
        await standIn.Push("ndiPresetCommand", new { uri = "tcp://127.0.0.1:5961", presetNumber = 3, speed = 0.5 });
        await standIn.Push("ndiPtzCommand", new { uri = "tcp://127.0.0.1:5962", pan = 0.25, tilt = -0.5, zoom = 0.75 });
        await standIn.Push("ndiPtzCommand", new { uri = "tcp://127.0.0.1:5963", pan = 1, tilt = 1, zoom = 1 });
        await standIn.Push("ndiPresetCommand", new { uri = "tcp://127.0.0.1:5999", presetNumber = 1, speed = 1 });
        // This waits up to 5 s for three calls, then 500 ms more so that any extra call would
        // show.
        for (var i = 0; i < 25 && NDIlib.Calls.Count < before + 3; i++) await Task.Delay(200);
        await Task.Delay(500);

        // Order() sorts the calls, since they can arrive in any order.
        Assert.Equal(
            ["CHAMBER (PTZ Camera 1): recall preset 3 at speed 0.5", "CHAMBER (PTZ Camera 2): pan 0.25 tilt -0.5", "CHAMBER (PTZ Camera 2): zoom 0.75"],
            NDIlib.Calls.Skip(before).Order());

        // A scan cancelled while it runs, as at shutdown, ends quietly rather than ending the
        // process.
        scan.Cancel();
        // The delay lets the cancelled scan end while the host is still running.
        await Task.Delay(500);
    }

    [Fact]
    public async Task LampFollowsTheBroadcast()
    {
        using var obs = new ObsInstalls();
        using var standIn = new StandIn(obs.Seed);
        using var host = await Live(standIn);
        // The lamp is polled for up to 5 s for red while the broadcast is live, then up to 10 s
        // for green after the stop.
        for (var i = 0; i < 25 && DelcomLamp.State != "red"; i++) await Task.Delay(200);
        Assert.Equal("red", DelcomLamp.State);

        await standIn.Push("stopBroadcast", 1001);
        for (var i = 0; i < 50 && DelcomLamp.State != "green"; i++) await Task.Delay(200);
        Assert.Equal("green", DelcomLamp.State);
    }

    /// <summary>A backend connected to the hub with broadcast 1001 live.</summary>
    private static async Task<IHost> Live(StandIn standIn, Dictionary<string, string?>? settings = null)
    {
        var host = standIn.Host(settings);
        await host.Services.GetRequiredService<ISignalRService>().ConnectAsync();
        await standIn.Push("startBroadcast", 1001);
        // The condition requires exactly one Broadcasting state, so a repeated one would keep it
        // false.
        await standIn.WaitFor("hub", r => r.Count(x => x!["data"]!["args"]!.ToJsonString() == "[1,1001,4]") == 1, 30);
        return host;
    }

    private static async Task<string?> Pipe(string message)
    {
        // The period is the local machine; the name must match the edition's pipe server.
        using var pipe = new NamedPipeClientStream(".", "ABSPipeServer", PipeDirection.InOut);
        // A server that never answers makes this throw after 10000 ms.
        await pipe.ConnectAsync(10000);
        using var reader = new StreamReader(pipe);
        // AutoFlush sends the line before the read starts; otherwise both ends would wait on each
        // other.
        using var writer = new StreamWriter(pipe) { AutoFlush = true };
        await writer.WriteLineAsync(message);
        // The server answers one line per command.
        return await reader.ReadLineAsync();
    }
}
