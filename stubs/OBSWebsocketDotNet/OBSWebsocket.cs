// Stand-in for the OBSWebsocketDotNet package (not served by NuGet here): a client of the
// obs-websocket 5 protocol over ClientWebSocket, with only the members ABS calls, written from
// those calls. The request methods block until OBS answers, as the package's do.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace OBSWebsocketDotNet;

/// <summary>
/// A client of the obs-websocket server of one OBS Studio instance.
/// </summary>
public class OBSWebsocket
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    private readonly ConcurrentDictionary<string, TaskCompletionSource<JObject>> pending = new();
    private ClientWebSocket? socket;
    private readonly SemaphoreSlim sendLock = new(1, 1);

    /// <summary>Raised once the server has accepted the client.</summary>
    public event EventHandler? Connected;

    /// <summary>Raised when a connection attempt fails, with the reason.</summary>
    public event EventHandler<ObsDisconnectionInfo>? Disconnected;

    /// <summary>
    /// Connects and identifies, with the authentication string when the server asks for one;
    /// Connected is raised when the server has accepted the client. A failure is not thrown: it
    /// raises Disconnected, as the package does.
    /// </summary>
    public void ConnectAsync(string url, string password)
    {
        try
        {
            ConnectCore(url, password).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            Disconnected?.Invoke(this, new ObsDisconnectionInfo { DisconnectReason = ex.Message });
            return;
        }

        Connected?.Invoke(this, EventArgs.Empty);
    }

    private async Task ConnectCore(string url, string password)
    {
        socket = new ClientWebSocket();
        socket.Options.AddSubProtocol("obswebsocket.json");
        using var timeout = new CancellationTokenSource(Timeout);
        await socket.ConnectAsync(new Uri(url), timeout.Token);

        var hello = await Receive(socket, timeout.Token) ?? throw new InvalidOperationException("OBS closed the connection before its Hello.");
        var identify = new JObject { ["rpcVersion"] = 1, ["eventSubscriptions"] = 0 };
        if (hello["d"]?["authentication"] is JObject authentication)
        {
            var secret = Hash(password + (string?)authentication["salt"]);
            identify["authentication"] = Hash(secret + (string?)authentication["challenge"]);
        }

        await Send(new JObject { ["op"] = 1, ["d"] = identify });
        var identified = await Receive(socket, timeout.Token);
        if ((int?)identified?["op"] != 2)
        {
            throw new InvalidOperationException("OBS refused the identification" + (socket.CloseStatusDescription is { } reason ? ": " + reason : "."));
        }

        _ = Task.Run(ReceiveLoop);
    }

    public void Disconnect()
    {
        var current = socket;
        socket = null;
        if (current?.State == WebSocketState.Open)
        {
            try
            {
                current.CloseAsync(WebSocketCloseStatus.NormalClosure, "Disconnect", CancellationToken.None).Wait(Timeout);
            }
            catch (Exception)
            {
            }
        }

        current?.Dispose();
    }

    public void SetCurrentProgramScene(string sceneName) => Request("SetCurrentProgramScene", new JObject { ["sceneName"] = sceneName });

    public string GetCurrentProgramScene() => (string)Request("GetCurrentProgramScene")["currentProgramSceneName"]!;

    public void StartStream() => Request("StartStream");

    public void StopStream() => Request("StopStream");

    public void StartRecord() => Request("StartRecord");

    /// <summary>Returns the path of the recording.</summary>
    public string StopRecord() => (string?)Request("StopRecord")["outputPath"] ?? string.Empty;

    public ObsStats GetStats()
    {
        var data = Request("GetStats");
        return new ObsStats
        {
            CpuUsage = (double)data["cpuUsage"]!,
            MemoryUsage = (double)data["memoryUsage"]!,
            ActiveFps = (double)data["activeFps"]!,
        };
    }

    public ObsVersion GetVersion()
    {
        var data = Request("GetVersion");
        return new ObsVersion { OBSVersion = (string)data["obsVersion"]!, PluginVersion = (string)data["obsWebSocketVersion"]! };
    }

    public OutputStatus GetStreamStatus()
    {
        var data = Request("GetStreamStatus");
        return new OutputStatus
        {
            IsActive = (bool)data["outputActive"]!,
            Duration = (long)data["outputDuration"]!,
            BytesSent = (long)data["outputBytes"]!,
            SkippedFrames = (long)data["outputSkippedFrames"]!,
            TotalFrames = (long)data["outputTotalFrames"]!,
        };
    }

    public RecordingStatus GetRecordStatus() => new() { IsRecording = (bool)Request("GetRecordStatus")["outputActive"]! };

    private JObject Request(string requestType, JObject? requestData = null) => RequestAsync(requestType, requestData).GetAwaiter().GetResult();

    private async Task<JObject> RequestAsync(string requestType, JObject? requestData)
    {
        var requestId = Guid.NewGuid().ToString();
        var answer = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
        pending[requestId] = answer;
        try
        {
            await Send(new JObject { ["op"] = 6, ["d"] = new JObject { ["requestType"] = requestType, ["requestId"] = requestId, ["requestData"] = requestData } });
            if (await Task.WhenAny(answer.Task, Task.Delay(Timeout)) != answer.Task)
            {
                throw new TimeoutException($"OBS did not answer {requestType}.");
            }

            var response = await answer.Task;
            var status = response["requestStatus"]!;
            if (!(bool)status["result"]!)
            {
                throw new ErrorResponseException($"{requestType} failed: {(string?)status["comment"]}");
            }

            return response["responseData"] as JObject ?? new JObject();
        }
        finally
        {
            pending.TryRemove(requestId, out _);
        }
    }

    private async Task ReceiveLoop()
    {
        var current = socket;
        try
        {
            while (current?.State == WebSocketState.Open && await Receive(current, CancellationToken.None) is { } message)
            {
                if ((int?)message["op"] == 7 && message["d"] is JObject response && pending.TryGetValue((string)response["requestId"]!, out var answer))
                {
                    answer.TrySetResult(response);
                }
            }
        }
        catch (Exception)
        {
        }

        foreach (var answer in pending.Values)
        {
            answer.TrySetException(new InvalidOperationException("The connection to OBS was closed."));
        }
    }

    private async Task Send(JObject message)
    {
        var current = socket ?? throw new InvalidOperationException("Not connected to OBS.");
        var bytes = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
        await sendLock.WaitAsync();
        try
        {
            await current.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        finally
        {
            sendLock.Release();
        }
    }

    private static async Task<JObject?> Receive(WebSocket socket, CancellationToken cancellationToken)
    {
        var buffer = new byte[8192];
        using var message = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                return null;
            }

            message.Write(buffer, 0, result.Count);
        }
        while (!result.EndOfMessage);

        return JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
    }

    private static string Hash(string text)
    {
        using var sha256 = SHA256.Create();
        return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)));
    }
}

/// <summary>OBS answered a request with a failure.</summary>
public class ErrorResponseException(string message) : Exception(message);

public class ObsStats
{
    public double CpuUsage { get; set; }

    /// <summary>Megabytes.</summary>
    public double MemoryUsage { get; set; }

    public double ActiveFps { get; set; }
}

public class ObsVersion
{
    public string OBSVersion { get; set; } = string.Empty;

    public string PluginVersion { get; set; } = string.Empty;
}

public class OutputStatus
{
    public bool IsActive { get; set; }

    /// <summary>Milliseconds.</summary>
    public long Duration { get; set; }

    public long BytesSent { get; set; }

    public long SkippedFrames { get; set; }

    public long TotalFrames { get; set; }
}

public class RecordingStatus
{
    public bool IsRecording { get; set; }
}

public class ObsDisconnectionInfo
{
    public string DisconnectReason { get; set; } = string.Empty;
}
