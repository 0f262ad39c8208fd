namespace Application.Common.Interfaces;

/// <summary>
/// Notices an upgrade of the operating system and tells the OVP backend.
/// </summary>
public interface IOsVersionService
{
    Task CheckCurrentOsVersion(CancellationToken cancellationToken);
}
