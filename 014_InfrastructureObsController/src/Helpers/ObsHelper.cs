using System.Diagnostics;

namespace Infrastructure.ObsController.Helpers;

public static class ObsHelper
{
    /// <summary>
    /// Waits until the OBS websocket answers or the process has exited.
    /// </summary>
    public static Task WaitForOBSProcessAsync(Process process, string websocketUri)
    {
        throw new NotImplementedException("OBS control layer: ObsStreamSource, OBS configuration, obs-websocket, the OBS stand-in");
    }
}
