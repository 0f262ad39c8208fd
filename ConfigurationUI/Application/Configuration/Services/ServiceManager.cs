/*
 * Install and uninstall run sc.exe and count a zero exit code as success. Start and stop go
 * through ServiceController and block until the target status is reached. They return at once when
 * the service is already in that status.
 */
using System.Diagnostics;
using System.ServiceProcess;

namespace Application.Configuration.Services;

/// <summary>
/// Installs, removes, starts and stops the backend's Windows service through the Windows service
/// control manager.
/// </summary>
public static class ServiceManager
{
    /// <summary>
    /// sc.exe needs the space after "binPath=" and "start="; without it the arguments are rejected.
    /// </summary>
    public static bool InstallService(string? serviceName, string? servicePath) =>
        Sc($"create \"{serviceName}\" binPath= \"{servicePath}\" start= auto");

    public static bool UninstallService(string? serviceName) => Sc($"delete \"{serviceName}\"");

    public static void StartService(string? serviceName)
    {
        using var service = new ServiceController(serviceName);
        if (service.Status != ServiceControllerStatus.Running)
        {
            service.Start();
            // WaitForStatus throws a timeout exception if the service is not running within 30
            // seconds.
            service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
        }
    }

    public static void StopService(string? serviceName)
    {
        using var service = new ServiceController(serviceName);
        if (service.Status != ServiceControllerStatus.Stopped)
        {
            service.Stop();
            service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }
    }

    private static bool Sc(string arguments)
    {
        using var sc = Process.Start(new ProcessStartInfo("sc.exe", arguments) { UseShellExecute = false, CreateNoWindow = true })!;
        sc.WaitForExit();
        return sc.ExitCode == 0;
    }
}
