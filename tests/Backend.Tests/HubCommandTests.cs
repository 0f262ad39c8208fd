/*
 * Checks two hub commands against an in-process host connected through StandIn. getPong must be
 * answered only for the category the host watches, which is 1. getState must report whatever
 * IStateService holds for broadcast 1001, whether or not that broadcast has a state yet.
 */
using Application.Common.Interfaces;
using Domain.Enums;
using Microsoft.Extensions.DependencyInjection;

namespace Backend.Tests;

/// <summary>
/// Hub commands pushed through the stand-in reach the backend's handlers, and their answers reach
/// the hub.
/// </summary>
public class HubCommandTests
{
    [Fact]
    public async Task PongOnlyForWatchedCategory()
    {
        using var standIn = new StandIn();
        using var host = standIn.Host();
        Assert.True((await host.Services.GetRequiredService<ISignalRService>().ConnectAsync()).Succeeded);

        // The pong for category 2 is pushed first, so it would have been handled before the pong
        // for category 1.
        await standIn.Push("getPong", 2);
        await standIn.Push("getPong", 1);

        await standIn.WaitFor("hub", r => r.Any(x => (string?)x!["name"] == "pong"));
        // A pong for category 2 would have come by now.
        await Task.Delay(500);
        var pongs = await standIn.Received("hub");
        Assert.Equal([1], pongs.Where(x => (string?)x!["name"] == "pong").Select(x => (int)x!["data"]!["args"]![0]!));
    }

    [Fact]
    public async Task StateOfKnownAndUnknownBroadcast()
    {
        using var standIn = new StandIn();
        using var host = standIn.Host();
        Assert.True((await host.Services.GetRequiredService<ISignalRService>().ConnectAsync()).Succeeded);

        await standIn.Push("getState", 1001);
        var states = await standIn.WaitFor("hub", r => r.Count == 1);
        // Before this call the broadcast has no state and is reported as the first array;
        // afterwards the hub receives the Broadcasting value.
        host.Services.GetRequiredService<IStateService>().SetState(1001, 1, BroadcastState.Broadcasting);
        await standIn.Push("getState", 1001);
        states = await standIn.WaitFor("hub", r => r.Count == 2);

        Assert.Equal("[1,1001,0]", states[0]!["data"]!["args"]!.ToJsonString());
        Assert.Equal("[1,1001,4]", states[1]!["data"]!["args"]!.ToJsonString());
    }
}
