using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Application.Constants.Shared;
using Application.Shared;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Backend.Tests;

/// <summary>
/// The OVP backend stand-in, started on a free port for a test, and the backend's settings that
/// point at it.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process process;

    /// <param name="seed">Changes to the stand-in's seed data for this test.</param>
    public StandIn(Action<JsonNode>? seed = null)
    {
        Port = FreePort();
        var seedPath = Built("stubs/ovp-backend", "seed.json");
        if (seed != null)
        {
            var data = JsonNode.Parse(File.ReadAllText(seedPath))!;
            seed(data);
            seedPath = Path.GetTempFileName();
            File.WriteAllText(seedPath, data.ToJsonString());
        }

        process = Start(Built("stubs/ovp-backend", "ovp-backend.dll"), $"--port {Port} --seed \"{seedPath}\"", RepoRoot);
        Control = new HttpClient { BaseAddress = new Uri(BaseAddress) };
        for (var i = 0; i < 100; i++)
        {
            try
            {
                Control.GetAsync("/api").Result.EnsureSuccessStatusCode();
                return;
            }
            catch (Exception) when (i < 99)
            {
                Thread.Sleep(200);
            }
        }
    }

    public int Port { get; }

    public string BaseAddress => $"http://127.0.0.1:{Port}";

    public HttpClient Control { get; }

    public static string RepoRoot { get; } = FindRoot();

    /// <summary>Settings that point the backend at this stand-in and watch category 1.</summary>
    public Dictionary<string, string?> Settings => new()
    {
        ["ConnectionOptions:BaseAddress"] = BaseAddress,
        ["ConnectionOptions:SignalR:Address"] = BaseAddress + "/api/",
        ["ConnectionOptions:HubApi:BaseAddress"] = BaseAddress,
        ["ConnectionOptions:CategoryIds:0"] = "1",
        ["CommunicationApi:BaseAddress"] = BaseAddress,
    };

    /// <summary>
    /// A backend host as ConfigureCommonServices builds it, pointed at this stand-in. The hub API,
    /// which writes the customer into the test's own appsettings.json, is off.
    /// </summary>
    public IHost Host(Dictionary<string, string?>? more = null, Action<IServiceCollection>? services = null)
    {
        var host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .ConfigureCommonServices(RunningContext.Console)
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(Settings).AddInMemoryCollection([new("ConnectionOptions:HubApi:Enabled", "false")]).AddInMemoryCollection(more ?? new()))
            .ConfigureServices(s => services?.Invoke(s))
            .Build();
        // Quartz keeps its logger in a static; the hosts of earlier tests are gone.
        Quartz.Logging.LogContext.SetCurrentLogProvider(host.Services.GetRequiredService<Microsoft.Extensions.Logging.ILoggerFactory>());
        // The program creates its database before anything runs.
        using (var scope = host.Services.CreateScope())
        {
            scope.ServiceProvider.GetRequiredService<Application.Common.Interfaces.IDBContext>().EnsureDatabaseCreated().GetAwaiter().GetResult();
        }

        return host;
    }

    public async Task Push(string method, params object[] args) =>
        (await Control.PostAsJsonAsync($"/control/hub/{method}", args)).EnsureSuccessStatusCode();

    public async Task<JsonArray> Received(string kind) =>
        (await Control.GetFromJsonAsync<JsonArray>($"/control/received?kind={kind}"))!;

    /// <summary>Waits until what the stand-in received of a kind satisfies the condition.</summary>
    public async Task<JsonArray> WaitFor(string kind, Func<JsonArray, bool> condition, int seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        JsonArray list;
        while (!condition(list = await Received(kind)) && DateTime.Now < until)
        {
            await Task.Delay(200);
        }

        return list;
    }

    public static string Built(string project, string file)
    {
        // The test's own output path says which configuration was built.
        var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;
        return Path.Combine(RepoRoot, project, "bin", configuration, "net10.0", file);
    }

    public static Process Start(string dll, string arguments, string workingDirectory, string? log = null)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" {arguments}")
        {
            WorkingDirectory = workingDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        var process = Process.Start(info)!;
        var output = log == null ? null : new StreamWriter(log) { AutoFlush = true };
        process.OutputDataReceived += (_, e) => { lock (process) { output?.WriteLine(e.Data); } };
        process.ErrorDataReceived += (_, e) => { lock (process) { output?.WriteLine(e.Data); } };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        return process;
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string FindRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory.FullName, "ABS.slnx")))
        {
            directory = directory.Parent!;
        }

        return directory.FullName;
    }

    public void Dispose()
    {
        process.Kill(true);
        process.Dispose();
        Control.Dispose();
    }
}
