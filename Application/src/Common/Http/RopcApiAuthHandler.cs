/*
 * A delegating handler that gets a bearer token by the password grant and caches it in static
 * fields. Because the class is generic, each TClient type has its own lock, token and expiry.
 * Every request waits on that lock, so after expiry the first caller fetches a new token while the
 * others queue behind it and reuse the result.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Options;

namespace Application.Common.Http;

/// <summary>
/// Puts a bearer token on TClient's requests. The token comes from "/api/token" of the API's
/// BaseAddress by the password grant and is kept, for every handler of TClient, until it expires.
/// </summary>
public class RopcApiAuthHandler<TClient> : DelegatingHandler
{
    private static readonly SemaphoreSlim tokenLock = new(1, 1);
    private static string? accessToken;
    private static DateTime expires = DateTime.MinValue;

    private readonly IOptions<RopcApiOptions<TClient>> options;

    public RopcApiAuthHandler(IOptions<RopcApiOptions<TClient>> options)
    {
        this.options = options;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await GetTokenAsync(cancellationToken);
        if (token != null)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        return await base.SendAsync(request, cancellationToken);
    }

    private async Task<string?> GetTokenAsync(CancellationToken cancellationToken)
    {
        await tokenLock.WaitAsync(cancellationToken);
        try
        {
            // The token is refreshed exactly at expiry, with no margin. An ExpiresIn of 0 or a
            // missing body makes it expire at once, so the next request fetches again.
            if (accessToken == null || expires <= DateTime.Now)
            {
                var settings = options.Value;
                using var tokenRequest = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(settings.BaseAddress), "/api/token"))
                {
                    Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "grant_type", "password" },
                        { "username", settings.Username },
                        { "password", settings.Password }
                    })
                };

                // The token request goes down the same handler chain, without a token of its own.
                using var response = await base.SendAsync(tokenRequest, cancellationToken);
                // A failed token request throws here; the finally releases the lock, and the
                // cached token and expiry stay unchanged.
                response.EnsureSuccessStatusCode();
                var token = await response.Content.ReadFromJsonAsync<TokenResponse>(cancellationToken: cancellationToken);
                // A missing access_token leaves accessToken null, so SendAsync sends the request
                // without an Authorization header.
                accessToken = token?.AccessToken;
                expires = DateTime.Now.AddSeconds(token?.ExpiresIn ?? 0);
            }

            return accessToken;
        }
        finally
        {
            tokenLock.Release();
        }
    }

    private class TokenResponse
    {
        [JsonPropertyName("access_token")]
        public string? AccessToken { get; set; }

        [JsonPropertyName("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
