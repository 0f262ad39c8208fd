// Stand-in for the NDI C# wrapper and the NDI runtime (not served here): only the members ABS
// calls, written from those calls.
namespace NewTek;

/// <summary>
/// The NDI runtime.
/// </summary>
public static class NDIlib
{
    public static bool initialize() => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public static bool recv_ptz_recall_preset(IntPtr p_instance, int preset_no, float speed) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public static bool recv_ptz_pan_tilt(IntPtr p_instance, float pan, float tilt) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public static bool recv_ptz_zoom(IntPtr p_instance, float zoom_value) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");
}
