// Stand-in for NAudio's NAudio.CoreAudioApi: Windows Core Audio (COM) is absent here, so this
// presents a few simulated capture endpoints, the first of them the default. Only the types and
// members ABS uses, written from those uses.
namespace NAudio.CoreAudioApi;

public enum DataFlow
{
    Render,
    Capture,
    All
}

[Flags]
public enum DeviceState
{
    Active = 1,
    Disabled = 2,
    NotPresent = 4,
    Unplugged = 8,
    All = 15
}

public enum Role
{
    Console,
    Multimedia,
    Communications
}

/// <summary>
/// An audio endpoint.
/// </summary>
public class MMDevice : IDisposable
{
    internal MMDevice(string id, string friendlyName, DataFlow dataFlow)
    {
        ID = id;
        FriendlyName = friendlyName;
        DataFlow = dataFlow;
    }

    public string ID { get; }

    public string FriendlyName { get; }

    public DataFlow DataFlow { get; }

    /// <summary>A simulated endpoint holds no handle, so there is nothing to release.</summary>
    public void Dispose()
    {
    }
}

/// <summary>
/// Lists the audio endpoints of this machine.
/// </summary>
public class MMDeviceEnumerator : IDisposable
{
    private static readonly MMDevice[] Endpoints =
    [
        new("{0.0.1.00000000}.{6b3f2a52-1c7e-4d3a-9a1f-3e5c2b7d9a01}", "Microphone (USB Audio Device)", DataFlow.Capture),
        new("{0.0.1.00000000}.{8d1e4c33-5a2b-4f6e-b7c8-1a9d0e2f3b02}", "Line In (High Definition Audio Device)", DataFlow.Capture),
        new("{0.0.1.00000000}.{2f7a9b14-6c3d-4e8f-a1b2-5c6d7e8f9a03}", "Microphone Array (Conference Speaker)", DataFlow.Capture),
        new("{0.0.0.00000000}.{4a5b6c7d-8e9f-4a0b-b1c2-d3e4f5a6b704}", "Speakers (High Definition Audio Device)", DataFlow.Render),
    ];

    public IEnumerable<MMDevice> EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState stateMask) =>
        stateMask.HasFlag(DeviceState.Active) ? Endpoints.Where(e => dataFlow == DataFlow.All || e.DataFlow == dataFlow).ToList() : [];

    /// <summary>The first endpoint of the flow is the default one.</summary>
    public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role) => Endpoints.First(e => e.DataFlow == dataFlow);

    public void Dispose()
    {
    }
}
