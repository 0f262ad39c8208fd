using System.Net;
using Application.Common.Exceptions;
using Application.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Backend.Tests;

/// <summary>
/// How the OVP API client fails.
/// </summary>
public class OvpApiServiceTests
{
    [Fact]
    public async Task WrongCredentialsAreRefused()
    {
        using var standIn = new StandIn();
        using var host = standIn.Host(new() { ["ConnectionOptions:Credentials:Password"] = "wrong" });
        var api = host.Services.GetRequiredService<IOvpApiService>();

        var error = await Assert.ThrowsAsync<ApiException>(() => api.GetCategoriesAsync(CancellationToken.None));
        Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
    }

    [Fact]
    public async Task UnknownBroadcastIsNotFound()
    {
        using var standIn = new StandIn();
        using var host = standIn.Host();
        var api = host.Services.GetRequiredService<IOvpApiService>();

        // The seeded broadcast resolves first, so the 999 failure is not a general connection
        // fault.
        Assert.Equal(1, (await api.GetBroadcastByIdAsync(1001, CancellationToken.None))!.SectionId);
        var error = await Assert.ThrowsAsync<BroadcastNotFoundException>(() => api.GetBroadcastByIdAsync(999, CancellationToken.None));
        Assert.Equal(999, error.BroadcastId);
    }
}
