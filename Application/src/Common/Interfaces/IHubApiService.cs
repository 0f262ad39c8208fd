using Application.Common.Models;

namespace Application.Common.Interfaces;

/// <summary>
/// The hub API: who the customer of this machine is, and which ABS version it runs.
/// </summary>
public interface IHubApiService
{
    /// <summary>Looks the customer up by the host name of BaseAddress and stores it in the settings.</summary>
    Task<ApplicationResult> RefreshCustomerInfoAsync(CancellationToken cancellationToken = default);

    /// <summary>Reports the running ABS version for the customer.</summary>
    Task<ApplicationResult> ReportAbsVersionAsync(CancellationToken cancellationToken = default);
}
