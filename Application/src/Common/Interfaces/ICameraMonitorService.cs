namespace Application.Common.Interfaces;

/// <summary>
/// Reports the cameras' status to the OVP backend while a broadcast is open.
/// </summary>
public interface ICameraMonitorService
{
    Task ReportInCameraStatus(CancellationToken cancellationToken);
}
