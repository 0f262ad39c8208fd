/*
 * Runs in an HttpClient handler pipeline: for each request it first awaits a token from the token
 * service, then passes the request on to the inner handler.
 */
using System.Net.Http.Headers;
using Application.Common.Interfaces;

namespace Infrastructure.HttpHandlers;

/// <summary>
/// Puts the OVP backend's bearer token on each request of the OVP API client.
/// </summary>
public class BearerTokenHandler : DelegatingHandler
{
    private readonly IAuthTokenService authTokenService;

    public BearerTokenHandler(IAuthTokenService authTokenService)
    {
        this.authTokenService = authTokenService;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await authTokenService.GetTokenAsync(cancellationToken);
        // A null or empty token sends the request without an Authorization header, not with an
        // empty Bearer value.
        if (!string.IsNullOrEmpty(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        return await base.SendAsync(request, cancellationToken);
    }
}
