using Domain.Entities;
using Domain.Entities.Legacy;

namespace Application.Common.Interfaces;

/// <summary>
/// The OVP backend's REST API. A failed call throws ApiException; an unknown broadcast throws
/// BroadcastNotFoundException.
/// </summary>
public interface IOvpApiService
{
    Task<Broadcast?> GetBroadcastByIdAsync(int broadcastId, CancellationToken cancellationToken);

    Task<Customer?> GetCustomerAsync(CancellationToken cancellationToken);

    Task<IEnumerable<ABSCategoryModel>> GetCategoriesAsync(CancellationToken cancellationToken);

    Task<IEnumerable<ABSLocationModel>> GetLocationsAsync(CancellationToken cancellationToken);

    Task<IEnumerable<Server>> GetServersAsync(CancellationToken cancellationToken);

    Task<ABSCategoryConfigurationModel?> GetCategoryConfigurationAsync(int categoryId, CancellationToken cancellationToken);

    Task<IEnumerable<ABSFileCleanerRuleModel>> GetFileCleanerRulesAsync(int categoryId, CancellationToken cancellationToken);

    Task ReportInCameraStatusAsync(ABSCameraMonitorModel cameraStatus, CancellationToken cancellationToken);

    Task ReportInStreamerStatusAsync(ABSComputerMonitorModel computerStatus, CancellationToken cancellationToken);

    /// <summary>Points the client at another OVP backend, as long as no request was sent yet.</summary>
    void UpdateBaseAddress(string baseAddress);
}
