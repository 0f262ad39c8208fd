// Stand-in for the NDI C# wrapper and the NDI runtime (not served here), and for the NDI cameras
// on the network: PTZ and preset calls go to the simulated sources of Finder, and are recorded
// and printed. Only the members ABS calls, written from those calls.
using NewTek.NDI;

namespace NewTek;

/// <summary>
/// The NDI runtime.
/// </summary>
public static class NDIlib
{
    private static readonly List<string> calls = new();

    /// <summary>The PTZ and preset calls made so far, as "Name: call".</summary>
    public static IReadOnlyList<string> Calls
    {
        get
        {
            lock (calls) return calls.ToList();
        }
    }

    public static bool initialize() => true;

    public static bool recv_ptz_recall_preset(IntPtr p_instance, int preset_no, float speed) =>
        Record(p_instance, $"recall preset {preset_no} at speed {speed}");

    public static bool recv_ptz_pan_tilt(IntPtr p_instance, float pan, float tilt) =>
        Record(p_instance, $"pan {pan} tilt {tilt}");

    public static bool recv_ptz_zoom(IntPtr p_instance, float zoom_value) =>
        Record(p_instance, $"zoom {zoom_value}");

    /// <summary>Only a receiver of a simulated PTZ camera takes the call.</summary>
    private static bool Record(IntPtr instance, string call)
    {
        var source = Finder.Simulated.FirstOrDefault(s => s.Instance == instance);
        if (source is not { SupportsPTZ: true })
        {
            return false;
        }

        lock (calls) calls.Add($"{source.Name}: {call}");
        Console.WriteLine($"NDI {source.Name}: {call}");
        return true;
    }
}
