/*
 * Mutes and unmutes microphones by talking HTTP to the controller found at each microphone's URL.
 * Mute and Unmute log the request, then call SetMuteStatus. SetMuteStatus logs in with a password
 * from the current options, reads a bearer token from the JSON reply, and PUTs the mute flag to
 * that microphone's endpoint. Errors during this exchange are caught and logged rather than
 * rethrown. Options are read at construction and replaced whenever the options monitor reports a
 * change, and Dispose releases that change subscription.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Application.Common.Models.Microphones;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Infrastructure.Microphone.Yamaha.Services;

public class YamahaMicrophoneService : IMicrophoneService, IDisposable
{
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ILogger<YamahaMicrophoneService> logger;
    /// <summary>
    /// Subscription handle returned by OnChange, kept so Dispose can stop the monitor from calling
    /// OptionsChanged.
    /// </summary>
    private readonly IDisposable? optionsChangedListener;
    /// <summary>
    /// Not readonly because OptionsChanged swaps it, and SetMuteStatus reads whichever value is
    /// current when it builds a request.
    /// </summary>
    private ConnectionOptions options;
    public YamahaMicrophoneService(IHttpClientFactory httpClientFactory, ILogger<YamahaMicrophoneService> logger, IOptionsMonitor<ConnectionOptions> optionsMonitor)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
        // Subscribing before reading CurrentValue means a change that lands between the two steps
        // still reaches options through the callback.
        optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);

        options = optionsMonitor.CurrentValue;

        logger.LogDebug("YamahaMicrophoneService initialized");
    }


    public Task IdentifyMicrophone(Application.Common.Models.Microphones.Microphone microphone, CancellationToken cancellationToken)
    {
        logger.LogDebug("IdentifyMicrophone called for microphone {MicrophoneId} - not implemented", microphone.Id);
        return Task.CompletedTask;
    }

    public async Task Mute(Application.Common.Models.Microphones.Microphone microphone, CancellationToken cancellationToken)
    {
        logger.LogInformation("Muting microphone {MicrophoneId} at {Url}", microphone.Id, microphone.Url);
        await SetMuteStatus(microphone, true, cancellationToken);
    }

    public Task ScanForMicrophones(CancellationToken cancellationToken)
    {
        logger.LogDebug("ScanForMicrophones called - not implemented");
        return Task.CompletedTask;
    }

    public async Task Unmute(Application.Common.Models.Microphones.Microphone microphone, CancellationToken cancellationToken)
    {
        logger.LogInformation("Unmuting microphone {MicrophoneId} at {Url}", microphone.Id, microphone.Url);
        await SetMuteStatus(microphone, false, cancellationToken);
    }

    private async Task SetMuteStatus(Application.Common.Models.Microphones.Microphone microphone, bool mute, CancellationToken cancellationToken)
    {
        // Used only in log messages; the success message appends "d", giving "muted" or "unmuted".
        var action = mute ? "mute" : "unmute";
        logger.LogDebug("Attempting to {Action} microphone {MicrophoneId} at {Url}", action, microphone.Id, microphone.Url);

        try
        {
            // A null or empty URL returns before any client or Uri is built, since constructing
            // the Uri from it would throw.
            if (string.IsNullOrEmpty(microphone.Url))
            {
                logger.LogWarning("Cannot {Action} microphone {MicrophoneId} - URL is not configured", action, microphone.Id);
                return;
            }

            // Create HTTP client for this microphone's controller
            var httpClient = httpClientFactory.CreateClient(microphone.Url);
            // The factory client is named by the URL itself. The request paths below start with a
            // slash, so they replace any path in this base address and keep only its scheme, host
            // and port.
            httpClient.BaseAddress = new Uri(microphone.Url);

            // First, authenticate with the microphone controller using dynamic password
            var loginUri = "/api/1.0/auth/login";
            // The password is looked up at call time, so an options change applies to the next
            // call. A missing section anywhere in this chain throws, and the final catch logs it.
            var loginPayload = new { password = options.AutomaticCameraController.AudioController.MicrophoneControllerPassword };
            var loginContent = new StringContent(JsonSerializer.Serialize(loginPayload), Encoding.UTF8, "application/json");

            logger.LogDebug("Authenticating with Yamaha microphone controller at {Url}", microphone.Url);
            var loginResponse = await httpClient.PostAsync(loginUri, loginContent, cancellationToken);

            // On a rejected login, the response body is logged and no mute request is sent.
            if (!loginResponse.IsSuccessStatusCode)
            {
                var errorContent = await loginResponse.Content.ReadAsStringAsync(cancellationToken);
                logger.LogError("Authentication failed for microphone controller {Url} - HTTP {StatusCode}: {Error}",
                    microphone.Url, (int)loginResponse.StatusCode, errorContent);
                return;
            }

            loginResponse.EnsureSuccessStatusCode();

            var loginResponseContent = await loginResponse.Content.ReadAsStringAsync(cancellationToken);
            // JsonPropertyName maps the auth_token and status keys. Malformed JSON throws
            // JsonException, caught below, while a body of literal null gives a null result that
            // falls to the else branch.
            var loginResult = JsonSerializer.Deserialize<LoginResponse>(loginResponseContent);

            // Only the exact, case-sensitive string "success" proceeds; any other or missing
            // status is logged together with the raw response.
            if (loginResult?.Status == "success")
            {
                var authToken = loginResult.AuthToken;
                // Without a token the call stops here. Otherwise the token becomes the Bearer
                // Authorization header on this client's defaults, which the PUT below then
                // carries.
                if (string.IsNullOrEmpty(authToken))
                {
                    logger.LogError("Authentication succeeded but no auth token received for microphone controller {Url}", microphone.Url);
                    return;
                }

                // Set authorization header for subsequent requests
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                logger.LogDebug("Successfully authenticated with Yamaha controller {Url}", microphone.Url);

                // Now make the mute/unmute request
                var muteStatusUri = $"/api/1.0/microphoneIds/{microphone.Id}/muteStatus";
                // Serializes to a mute property holding true or false, sent to a path built from
                // the microphone's Id.
                var muteStatusPayload = new { mute = mute };
                var muteStatusContent = new StringContent(JsonSerializer.Serialize(muteStatusPayload), Encoding.UTF8, "application/json");

                logger.LogDebug("Sending {Action} command to {Url}{MuteStatusUrl}", action, microphone.Url, muteStatusUri);
                var muteStatusResponse = await httpClient.PutAsync(muteStatusUri, muteStatusContent, cancellationToken);

                // A rejected PUT has its body logged and the method returns without retrying.
                if (!muteStatusResponse.IsSuccessStatusCode)
                {
                    var errorContent = await muteStatusResponse.Content.ReadAsStringAsync(cancellationToken);
                    logger.LogError("Failed to {Action} microphone {MicrophoneId} - HTTP {StatusCode}: {Error}",
                        action, microphone.Id, (int)muteStatusResponse.StatusCode, errorContent);
                    return;
                }

                muteStatusResponse.EnsureSuccessStatusCode();
                logger.LogInformation("Successfully {Action}d microphone {MicrophoneId} at {Url}", action, microphone.Id, microphone.Url);
            }
            else
            {
                logger.LogError("Authentication failed for Yamaha microphone controller {Url} - Status: {Status}, Response: {Response}",
                    microphone.Url, loginResult?.Status ?? "null", loginResponseContent);
            }
        }
        catch (HttpRequestException httpEx)
        {
            // Raised for connection or transport failures on either request; the message points
            // the reader at network and controller availability.
            logger.LogError(httpEx, "HTTP error while attempting to {Action} microphone {MicrophoneId} at {Url}. Check network connectivity and controller availability.",
                action, microphone.Id, microphone.Url);
        }
        catch (TaskCanceledException tcEx)
        {
            // Covers both the caller's cancellation token and an HttpClient timeout, so this
            // outcome is logged as a warning rather than an error.
            logger.LogWarning(tcEx, "Request to {Action} microphone {MicrophoneId} at {Url} was cancelled or timed out",
                action, microphone.Id, microphone.Url);
        }
        catch (JsonException jsonEx)
        {
            logger.LogError(jsonEx, "Failed to parse JSON response from Yamaha microphone controller {Url}", microphone.Url);
        }
        catch (Exception ex)
        {
            // Catches anything else, such as a malformed URL from the Uri constructor or a null
            // options section, so these failures stay inside this method.
            logger.LogError(ex, "Unexpected error while attempting to {Action} microphone {MicrophoneId} at {Url}",
                action, microphone.Id, microphone.Url);
        }
    }

    /// <summary>
    /// The name argument is not checked, so a change to any named options instance replaces the
    /// value used for requests.
    /// </summary>
    private void OptionsChanged(ConnectionOptions options, string name)
    {
        this.options = options;
        logger.LogDebug("Microphone service configuration updated");
    }

    #region IDisposable
    private bool disposedValue;
    /// <summary>
    /// disposedValue makes repeated calls a no-op. The subscription is released only when disposing
    /// is true, which is the path taken through the public Dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                logger.LogDebug("Disposing YamahaMicrophoneService");
                optionsChangedListener?.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion

    // Response models
    private class LoginResponse
    {
        /// <summary>
        /// The names match the controller's snake_case JSON keys, and both properties are nullable,
        /// so absent keys leave null instead of failing deserialization.
        /// </summary>
        [JsonPropertyName("auth_token")]
        public string? AuthToken { get; set; }

        [JsonPropertyName("status")]
        public string? Status { get; set; }
    }
}
