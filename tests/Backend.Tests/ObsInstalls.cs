using System.Diagnostics;
using System.Text.Json.Nodes;
using Application.Common.Interfaces;
using Domain.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Backend.Tests;

/// <summary>
/// Portable installs of the OBS Studio stand-in, laid out by its script, one per camera of the
/// seeded broadcast 1001; disposing ends what still runs of them.
/// </summary>
public sealed class ObsInstalls : IDisposable
{
    public ObsInstalls()
    {
        var folder = Directory.CreateTempSubdirectory("abs-obs-").FullName;
        Roots = [Path.Combine(folder, "camera1"), Path.Combine(folder, "camera2")];
        Ports = [StandIn.FreePort(), StandIn.FreePort()];
        var layout = Process.Start("bash", $"\"{StandIn.Built("stubs/obs-studio", "layout.sh")}\" \"{Roots[0]}\" \"{Roots[1]}\"")!;
        layout.WaitForExit();
    }

    public string[] Roots { get; }

    public int[] Ports { get; }

    public string Exe(int camera) => Path.Combine(Roots[camera], "bin", "64bit", "obs64");

    /// <summary>The stand-in's scene, stream and record state.</summary>
    public JsonNode State(int camera) => JsonNode.Parse(File.ReadAllText(Path.Combine(Roots[camera], "state.json")))!;

    /// <summary>The written configuration file of a camera, under config/obs-studio.</summary>
    public string Config(int camera, string path) => File.ReadAllText(Path.Combine(Roots[camera], "config", "obs-studio", path));

    /// <summary>Points the seeded broadcast's cameras at these installs.</summary>
    public void Seed(JsonNode seed)
    {
        var cameras = seed["broadcasts"]![0]!["cameras"]!;
        for (var i = 0; i < 2; i++)
        {
            cameras[i]!["obsFilename"] = Exe(i);
            cameras[i]!["obsPort"] = Ports[i];
            cameras[i]!["obsRecordingFolder"] = Path.Combine(Roots[i], "recordings");
        }
    }

    /// <summary>One stream source per active camera of the broadcast, as a start builds them.</summary>
    public static async Task<List<StreamSource>> StreamSources(IHost host, int broadcastId)
    {
        var api = host.Services.GetRequiredService<IOvpApiService>();
        var broadcast = (await api.GetBroadcastByIdAsync(broadcastId, CancellationToken.None))!;
        var customer = (await api.GetCustomerAsync(CancellationToken.None))!;
        var servers = await api.GetServersAsync(CancellationToken.None);
        return broadcast.Cameras.Where(c => c.Active).Select(c => new StreamSource(broadcast, c, customer, servers)).ToList();
    }

    public async Task WaitFor(int camera, Func<JsonNode, bool> condition, int seconds = 15)
    {
        for (var i = 0; i < seconds * 5 && !(File.Exists(Path.Combine(Roots[camera], "state.json")) && condition(State(camera))); i++)
        {
            await Task.Delay(200);
        }
    }

    public void Dispose()
    {
        foreach (var root in Roots)
        {
            Process.Start("pkill", $"-f \"{root}\"")!.WaitForExit();
        }
    }
}
