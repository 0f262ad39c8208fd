/*
 * Fetches a bearer access token by posting the configured username and password as a password
 * grant to the server's /api/token endpoint, then caches it until its expiry time passes. A
 * settings change or a new base address drops the cached token, so the next call fetches a fresh
 * one. Disposing stops listening for settings changes.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Microsoft.Extensions.Options;
using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace Infrastructure.Services;

public class AuthTokenService : IAuthTokenService, IDisposable
{
    private readonly HttpClient _client;
    private Token? _token;
    private readonly IDisposable? _optionsChangedListener;
    private ConnectionOptions _options;

    public AuthTokenService(HttpClient client, IOptionsMonitor<ConnectionOptions> optionsMonitor)
    {
        _client = client;
        _token = null;
        // The returned handle is kept so that Dispose can end the subscription.
        _optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);
        _options = optionsMonitor.CurrentValue;
    }

    private void OptionsChanged(ConnectionOptions options, string? name)
    {
        _options = options;
        _token = null;
    }

    public void UpdateBaseAddress(string baseAddress)
    {
        if (!string.IsNullOrWhiteSpace(baseAddress))
        {
            try
            {
                // HttpClient throws InvalidOperationException if BaseAddress is set after it has
                // sent a request; that case is ignored, so the old address and cached token stay
                // in use.
                _client.BaseAddress = new Uri(baseAddress);
                _token = null;
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    public async Task<string?> GetTokenAsync(CancellationToken cancellationToken)
    {
        // A local copy, as a settings change may drop the cached token on another thread.
        var current = _token;
        // A missing token or one past its expiry both lead to a new request.
        if (current?.Expired ?? true)
        {
            var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", _options.Credentials.Username },
                { "password", _options.Credentials.Password }
            });

            using (var response = await _client.PostAsync("/api/token", requestContent, cancellationToken))
            {
                var token = await response.Content.ReadFromJsonAsync<Token>(cancellationToken);
                // A null body falls back to an empty Token, whose expiry is DateTime.MinValue, so
                // the call returns null and the next call tries again.
                _token = current = token ?? new Token();
            }
        }

        return current.AccessToken;
    }

    #region IDisposable Support

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                _optionsChangedListener?.Dispose();
            }
            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
    private bool _disposedValue = false;



    private class Token
    {
        private int expiresInValue;

        [JsonPropertyName("access_token")]
        public string? AccessToken { get; set; }

        [JsonPropertyName("expires_in")]
        public int ExpiresInValue
        {
            get { return expiresInValue; }
            set
            {
                expiresInValue = value;
                // The expiry is counted from the moment the JSON is read: expires_in 3600 read at
                // 10:00 gives 11:00.
                Expires = DateTime.Now.AddSeconds(value);
            }
        }

        public DateTime Expires { get; private set; }

        public Token()
        {
            Expires = DateTime.MinValue;
        }

        /// <summary>
        /// At the exact expiry instant the token already counts as expired.
        /// </summary>
        public bool Expired { get { return Expires <= DateTime.Now; } }
    }
}
