// Stand-in for OBS Studio, a host program that cannot be had here. Started from a portable
// install (see layout.sh) with --root, it reads the configuration that ABS wrote under
// <root>/config/obs-studio, serves obs-websocket 5 on 127.0.0.1 at the configured port (asking
// for the password when authentication is on), keeps the current scene, stream and record state
// (also written to <root>/state.json), and computes the statistics it reports from its own clock
// and the configured bitrate and frame rate. It runs until its process is ended.
using System.Diagnostics;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var root = args.SkipWhile(a => a != "--root").Skip(1).FirstOrDefault() ?? Path.GetFullPath("../..");
var config = Path.Combine(root, "config", "obs-studio");
var global = Ini(Path.Combine(config, "global.ini"));
var profile = Path.Combine(config, "basic", "profiles", Value(global, "Basic", "ProfileDir") ?? "Untitled");
var basic = Ini(Path.Combine(profile, "basic.ini"));
var websocket = Json(Path.Combine(config, "plugin_config", "obs-websocket", "config.json"));
var encoder = Json(Path.Combine(profile, "streamEncoder.json"));
var service = Json(Path.Combine(profile, "service.json"));
var collection = Json(Path.Combine(config, "basic", "scenes", (Value(global, "Basic", "SceneCollectionFile") ?? "Untitled") + ".json"));

var port = (int?)websocket["server_port"] ?? 4455;
var authRequired = (bool?)websocket["auth_required"] ?? false;
var password = (string?)websocket["server_password"] ?? "";
var debug = (bool?)websocket["debug_enabled"] ?? false;
var fps = int.TryParse(Value(basic, "Video", "FPSInt"), out var f) ? f : 30;
var bitrate = (int?)encoder["bitrate"] ?? 2500;
var recordWhenStreaming = Value(global, "BasicWindow", "RecordWhenStreaming") == "true";
var keepRecording = Value(global, "BasicWindow", "KeepRecordingWhenStreamStops") == "true";
var recordFolder = Value(basic, "AdvOut", "RecFilePath") is { Length: > 0 } folder ? folder : Path.Combine(root, "recordings");
var recordFormat = Value(basic, "AdvOut", "RecFormat2") ?? "mkv";
var scenes = (collection["sources"]?.AsArray() ?? []).Where(s => (string?)s!["id"] == "scene").Select(s => (string)s!["name"]!).ToList();
var state = new State { Scene = (string?)collection["current_program_scene"] ?? scenes.FirstOrDefault() ?? "" };
var started = DateTime.Now;
var cpuTime = Process.GetCurrentProcess().TotalProcessorTime;

Console.WriteLine($"OBS Studio stand-in for {root}: stream to {service["settings"]?["server"]} key {service["settings"]?["key"]}, {bitrate} kbps, {fps} fps, scenes {string.Join(", ", scenes)}");
Save();

if ((bool?)websocket["server_enabled"] == false)
{
    Console.WriteLine("The websocket server is disabled.");
    await Task.Delay(Timeout.Infinite);
}

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.UseWebSockets();
app.Run(async context =>
{
    if (!context.WebSockets.IsWebSocketRequest)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        return;
    }

    // Like obs-websocket, it speaks JSON also to a client that names no subprotocol.
    var subProtocol = context.WebSockets.WebSocketRequestedProtocols.Contains("obswebsocket.json") ? "obswebsocket.json" : null;
    using var socket = await context.WebSockets.AcceptWebSocketAsync(subProtocol);
    await Serve(socket);
});
Console.WriteLine($"obs-websocket 5 on ws://127.0.0.1:{port} (authentication {(authRequired ? "on" : "off")})");
app.Run();

async Task Serve(WebSocket socket)
{
    var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
    var challenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
    var hello = new JsonObject { ["obsWebSocketVersion"] = "5.3.0", ["rpcVersion"] = 1 };
    if (authRequired)
    {
        hello["authentication"] = new JsonObject { ["challenge"] = challenge, ["salt"] = salt };
    }

    await Send(socket, 0, hello);
    var identify = await Receive(socket);
    if (identify == null)
    {
        return;
    }

    var expected = Hash(Hash(password + salt) + challenge);
    if ((int?)identify?["op"] != 1 || authRequired && (string?)identify["d"]?["authentication"] != expected)
    {
        await socket.CloseAsync((WebSocketCloseStatus)4009, "Authentication failed.", CancellationToken.None);
        return;
    }

    await Send(socket, 2, new JsonObject { ["negotiatedRpcVersion"] = 1 });
    while (await Receive(socket) is { } message)
    {
        if ((int?)message["op"] != 6)
        {
            continue;
        }

        var request = message["d"]!;
        var type = (string)request["requestType"]!;
        var (code, comment, data) = Handle(type, request["requestData"] as JsonObject);
        if (debug)
        {
            Console.WriteLine($"request {type} {request["requestData"]?.ToJsonString()} -> {code} {comment}");
        }

        await Send(socket, 7, new JsonObject
        {
            ["requestType"] = type,
            ["requestId"] = request["requestId"]!.DeepClone(),
            ["requestStatus"] = new JsonObject { ["result"] = code == 100, ["code"] = code, ["comment"] = comment },
            ["responseData"] = data,
        });
    }
}

(int Code, string? Comment, JsonObject? Data) Handle(string type, JsonObject? data)
{
    lock (state)
    {
        var now = DateTime.Now;
        switch (type)
        {
            case "GetVersion":
                return (100, null, new JsonObject { ["obsVersion"] = "30.0.0", ["obsWebSocketVersion"] = "5.3.0", ["rpcVersion"] = 1, ["platform"] = "stand-in" });
            case "GetStats":
                var process = Process.GetCurrentProcess();
                var cpu = (process.TotalProcessorTime - cpuTime).TotalMilliseconds / Math.Max(1, (now - started).TotalMilliseconds) / Environment.ProcessorCount * 100;
                return (100, null, new JsonObject { ["cpuUsage"] = Math.Round(cpu, 2), ["memoryUsage"] = process.WorkingSet64 / 1048576.0, ["activeFps"] = (double)fps });
            case "GetStreamStatus":
                var seconds = state.StreamStarted is { } since ? (now - since).TotalSeconds : 0;
                return (100, null, new JsonObject
                {
                    ["outputActive"] = state.StreamStarted != null,
                    ["outputDuration"] = (long)(seconds * 1000),
                    ["outputBytes"] = (long)(seconds * bitrate * 1000 / 8),
                    ["outputSkippedFrames"] = 0,
                    ["outputTotalFrames"] = (long)(seconds * fps),
                });
            case "GetRecordStatus":
                return (100, null, new JsonObject { ["outputActive"] = state.Recording != null, ["outputPaused"] = false });
            case "GetCurrentProgramScene":
                return (100, null, new JsonObject { ["currentProgramSceneName"] = state.Scene });
            case "SetCurrentProgramScene":
                var scene = (string?)data?["sceneName"];
                if (scene == null || !scenes.Contains(scene))
                {
                    return (600, $"No scene was found by the name of `{scene}`.", null);
                }

                state.Scene = scene;
                break;
            case "StartStream":
                if (state.StreamStarted != null)
                {
                    return (500, "The stream output is already running.", null);
                }

                state.StreamStarted = now;
                if (recordWhenStreaming && state.Recording == null)
                {
                    StartRecording(now);
                }

                break;
            case "StopStream":
                if (state.StreamStarted == null)
                {
                    return (501, "The stream output is not running.", null);
                }

                state.StreamStarted = null;
                if (!keepRecording)
                {
                    state.Recording = null;
                }

                break;
            case "StartRecord":
                if (state.Recording != null)
                {
                    return (500, "The record output is already running.", null);
                }

                StartRecording(now);
                break;
            case "StopRecord":
                if (state.Recording == null)
                {
                    return (501, "The record output is not running.", null);
                }

                var path = state.Recording;
                state.Recording = null;
                Save();
                return (100, null, new JsonObject { ["outputPath"] = path });
            default:
                return (204, $"Your request type is not valid: {type}", null);
        }

        Save();
        return (100, null, null);
    }
}

void StartRecording(DateTime now)
{
    Directory.CreateDirectory(recordFolder);
    state.Recording = Path.Combine(recordFolder, $"{now:yyyy-MM-dd HH-mm-ss}.{recordFormat}");
    File.WriteAllBytes(state.Recording, []);
}

void Save()
{
    var json = new JsonObject { ["scene"] = state.Scene, ["streaming"] = state.StreamStarted != null, ["recording"] = state.Recording != null, ["recordingPath"] = state.Recording };
    // Written beside it and moved over it, so a reader never finds the file half written.
    var temporary = Path.Combine(root, $"state.{Guid.NewGuid():N}.tmp");
    File.WriteAllText(temporary, json.ToJsonString());
    File.Move(temporary, Path.Combine(root, "state.json"), true);
    Console.WriteLine($"state {json.ToJsonString()}");
}

static async Task Send(WebSocket socket, int op, JsonObject data) =>
    await socket.SendAsync(Encoding.UTF8.GetBytes(new JsonObject { ["op"] = op, ["d"] = data }.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None);

static async Task<JsonNode?> Receive(WebSocket socket)
{
    var buffer = new byte[8192];
    using var message = new MemoryStream();
    try
    {
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                return null;
            }

            message.Write(buffer, 0, result.Count);
        }
        while (!result.EndOfMessage);
    }
    catch (WebSocketException)
    {
        return null;
    }

    return JsonNode.Parse(message.ToArray());
}

static string Hash(string text) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

static JsonNode Json(string path) => File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path))! : new JsonObject();

static Dictionary<string, Dictionary<string, string>> Ini(string path)
{
    var sections = new Dictionary<string, Dictionary<string, string>>();
    var section = new Dictionary<string, string>();
    foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : [])
    {
        if (line.StartsWith('['))
        {
            sections[line.Trim('[', ']', ' ')] = section = new Dictionary<string, string>();
        }
        else if (line.IndexOf('=') is > 0 and var at)
        {
            section[line[..at].Trim()] = line[(at + 1)..].Trim();
        }
    }

    return sections;
}

static string? Value(Dictionary<string, Dictionary<string, string>> ini, string section, string key) =>
    ini.TryGetValue(section, out var values) && values.TryGetValue(key, out var value) ? value : null;

class State
{
    public string Scene { get; set; } = "";
    public DateTime? StreamStarted { get; set; }
    public string? Recording { get; set; }
}
