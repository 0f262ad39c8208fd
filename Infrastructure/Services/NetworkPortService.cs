using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Application.Common.Interfaces;

namespace Infrastructure.Services;

/// <summary>
/// Finds the process that listens on a TCP port: from netstat on Windows, from /proc elsewhere.
/// </summary>
public class NetworkPortService : INetworkPortService
{
    public async Task<int> GetProcessIdFromPort(int port)
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? await FromNetstat(port) : FromProc(port);
    }

    private static async Task<int> FromNetstat(int port)
    {
        using var netstat = Process.Start(new ProcessStartInfo("netstat", "-ano -p TCP") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true })!;
        var output = await netstat.StandardOutput.ReadToEndAsync();
        foreach (var line in output.Split('\n'))
        {
            // Proto, local address, foreign address, state, PID.
            var parts = line.Split([' '], StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 5 && parts[3] == "LISTENING" && parts[1].EndsWith($":{port}") && int.TryParse(parts[4], out var pid))
            {
                return pid;
            }
        }

        return -1;
    }

    private static int FromProc(int port)
    {
        // The listening socket's inode, then the process holding a descriptor of it.
        var inodes = new HashSet<string>();
        foreach (var table in new[] { "/proc/net/tcp", "/proc/net/tcp6" }.Where(File.Exists))
        {
            foreach (var line in File.ReadLines(table).Skip(1))
            {
                var parts = line.Split([' '], StringSplitOptions.RemoveEmptyEntries);
                var local = parts[1];
                if (parts[3] == "0A" && int.Parse(local.Substring(local.IndexOf(':') + 1), NumberStyles.HexNumber) == port)
                {
                    inodes.Add($"socket:[{parts[9]}]");
                }
            }
        }

        foreach (var directory in Directory.GetDirectories("/proc"))
        {
            if (!int.TryParse(Path.GetFileName(directory), out var pid))
            {
                continue;
            }

            try
            {
                if (Directory.GetFiles(Path.Combine(directory, "fd")).Any(fd => LinkTarget(fd) is { } target && inodes.Contains(target)))
                {
                    return pid;
                }
            }
            catch (Exception)
            {
                // A process that ended or whose descriptors may not be read.
            }
        }

        return -1;
    }

    // The .NET Framework build runs /proc only under Mono, where the configuration tool has no use
    // for it.
#if NET
    private static string? LinkTarget(string path) => new FileInfo(path).LinkTarget;
#else
    private static string? LinkTarget(string path) => null;
#endif
}
