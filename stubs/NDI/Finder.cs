// Stand-in for the NDI C# wrapper and the NDI runtime (not served here): a Finder that reports a
// few simulated NDI sources, one of them without PTZ. Only the members ABS calls, written from
// those calls.
namespace NewTek.NDI;

/// <summary>
/// Looks for NDI sources on the network and reports each one it finds, shortly after it starts.
/// </summary>
public class Finder : IDisposable
{
    /// <summary>The simulated sources on the network.</summary>
    public static readonly IReadOnlyList<Source> Simulated =
    [
        new("CHAMBER (PTZ Camera 1)", new Uri("tcp://127.0.0.1:5961"), true, new IntPtr(1)),
        new("CHAMBER (PTZ Camera 2)", new Uri("tcp://127.0.0.1:5962"), true, new IntPtr(2)),
        new("LOBBY (Fixed Camera)", new Uri("tcp://127.0.0.1:5963"), false, new IntPtr(3)),
    ];

    private readonly CancellationTokenSource cancel = new();

    public Finder(bool showLocalSources, string[]? groups, string[]? extraIps)
    {
        var token = cancel.Token;
        Task.Run(async () =>
        {
            await Task.Delay(200, token);
            foreach (var source in Simulated)
            {
                SourceFound?.Invoke(this, source);
            }
        }, token);
    }

    public event EventHandler<Source>? SourceFound;

    public void Cancel() => cancel.Cancel();

    public void Dispose() => cancel.Cancel();
}

/// <summary>
/// An NDI source; two sources are the same when name and address are.
/// </summary>
public class Source
{
    public Source(string name, Uri uri, bool supportsPTZ, IntPtr instance)
    {
        Name = name;
        Uri = uri;
        SupportsPTZ = supportsPTZ;
        Instance = instance;
    }

    public string Name { get; }

    public Uri Uri { get; }

    public bool SupportsPTZ { get; }

    /// <summary>The receiver that PTZ calls go to.</summary>
    public IntPtr Instance { get; }

    public override bool Equals(object? obj) => obj is Source other && other.Name == Name && other.Uri == Uri;

    public override int GetHashCode() => (Name, Uri).GetHashCode();
}
