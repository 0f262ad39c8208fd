/*
 * Polls the OBS websocket until a connection succeeds, retrying while the process is alive.
 */
using System.Diagnostics;
using System.Net.WebSockets;

namespace Infrastructure.ObsController.Helpers;

public static class ObsHelper
{
    /// <summary>
    /// Waits until the OBS websocket answers or the process has exited.
    /// </summary>
    public static async Task WaitForOBSProcessAsync(Process process, string websocketUri)
    {
        // Each attempt uses a new socket with a one-second connect limit and waits half a second
        // after a failure; if the process exits, the method returns normally, the same as on
        // success.
        while (!process.HasExited)
        {
            using var socket = new ClientWebSocket();
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1));
            try
            {
                await socket.ConnectAsync(new Uri(websocketUri), timeout.Token);
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "OBS is up", CancellationToken.None);
                return;
            }
            catch (Exception)
            {
                await Task.Delay(500);
            }
        }
    }
}
