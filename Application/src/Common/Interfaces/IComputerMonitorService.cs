namespace Application.Common.Interfaces;

/// <summary>
/// Reports this computer's status to the OVP backend while a broadcast is open.
/// </summary>
public interface IComputerMonitorService
{
    Task ReportInComputerStatus(CancellationToken cancellationToken);
}
