namespace Application.Common.Interfaces;

/// <summary>
/// The bearer token of the OVP backend, fetched with the configured credentials.
/// </summary>
public interface IAuthTokenService
{
    Task<string?> GetTokenAsync(CancellationToken cancellationToken);

    void UpdateBaseAddress(string baseAddress);
}
