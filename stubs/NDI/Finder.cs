// Stand-in for the NDI C# wrapper and the NDI runtime (not served here): only the members ABS
// calls, written from those calls.
namespace NewTek.NDI;

/// <summary>
/// Looks for NDI sources on the network and reports each one it finds.
/// </summary>
public class Finder : IDisposable
{
    public Finder(bool showLocalSources, string[]? groups, string[]? extraIps)
    {
        throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");
    }

    public event EventHandler<Source>? SourceFound;

    public void Cancel() => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public void Dispose() => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");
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
