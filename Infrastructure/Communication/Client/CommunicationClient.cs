/*
 * Sends HTML email through an HTTP communication API and maps configured notification keys to
 * recipients. SendEmailNotificationKeyAsync normalizes a key, finds it among the configured
 * notifications, picks a receiver and hands off to SendEmailAsync, which posts the request and
 * returns the ID the API reports. Both methods report failure by returning Guid.Empty instead of
 * throwing; a null notification key is the one case that throws. The HttpClient and options are
 * injected, so the base address and the enabled flags come from outside this class.
 */
using System.Net.Http.Json;
using Application.Common.Interfaces;
using Application.Common.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Infrastructure.Communication.Client;

public class CommunicationClient : IEmailSender
{
    #region Public Methods

    public async Task<Guid> SendEmailAsync(string email, string subject, string htmlMessage, string? customId = null)
    {
        // This is a global off switch, and callers get Guid.Empty just as they would for a
        // failure, so an empty result cannot tell "disabled" apart from "failed".
        if (!_options.Value.Enabled)
        {
            _logger.LogInformation("Communication API is disabled. Email to {Recipient} with subject '{Subject}' not sent", email, subject);

            return Guid.Empty;
        }

        _logger.LogInformation("Sending email to {Recipient} with subject '{Subject}'", email, subject);

        if (!string.IsNullOrEmpty(customId))
            _logger.LogDebug("Email custom ID: {CustomId}", customId);

        try
        {
            var request = new CommunicationEmail { To = email, Subject = subject, Message = htmlMessage, CustomId = customId };

            _logger.LogDebug("Posting email request to Communication API endpoint /api/email/");

            // The relative path is resolved against the HttpClient's BaseAddress. The body is
            // serialized with System.Text.Json, while the reply below is read with
            // Newtonsoft.Json. The response is disposed when the block ends.
            using (var response = await _client.PostAsJsonAsync("/api/email/", request))
            {
                // Any non-success status ends here without the body being read.
                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogError("Failed to send email to {Recipient}. HTTP status code: {StatusCode}", email, response.StatusCode);
                    return Guid.Empty;
                }

                var content = await response.Content.ReadAsStringAsync();
                // A body that is JSON null deserializes to null, and the next check handles that
                // case.
                var result = JsonConvert.DeserializeObject<CommunicationEmailStatus>(content);
                if (result == null)
                {
                    _logger.LogError("Failed to deserialize email response for {Recipient}", email);
                    return Guid.Empty;
                }

                _logger.LogInformation("Email sent successfully to {Recipient}. Email ID: {EmailId}", email, result.Id);
                return result.Id;
            }
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "HTTP request error while sending email to {Recipient} with subject '{Subject}'", email, subject);
            return Guid.Empty;
        }
        catch (JsonException ex)
        {
            _logger.LogError(ex, "JSON deserialization error while processing email response for {Recipient}", email);
            return Guid.Empty;
        }
        catch (Exception ex)
        {
            // This catch-all also takes cancellations and any other error, so every exception
            // raised inside the try becomes a logged Guid.Empty result.
            _logger.LogError(ex, "Unexpected error while sending email to {Recipient} with subject '{Subject}'", email, subject);
            return Guid.Empty;
        }
    }

    public async Task<Guid> SendEmailNotificationKeyAsync(string notificationKey, string subject, string htmlMessage, string? customId = null)
    {
        if (notificationKey == null)
        {
            _logger.LogError("Notification key cannot be null");
            throw new ArgumentNullException(nameof(notificationKey));
        }

        // For example, " welcome " becomes "WELCOME". The string Equals below is case-sensitive,
        // so configured names must be upper case to match.
        notificationKey = notificationKey.Trim().ToUpper();

        _logger.LogDebug("Processing notification key: {NotificationKey}", notificationKey);

        // If two configured notifications share a name, the first one in the list wins.
        var matchedNotification = _options.Value.Notifications.FirstOrDefault(x => x.Name.Equals(notificationKey));
        if (matchedNotification == null)
        {
            _logger.LogWarning("Notification key '{NotificationKey}' not found in configuration", notificationKey);
            return Guid.Empty;
        }

        if (!matchedNotification.Enabled)
        {
            _logger.LogInformation("Notification '{NotificationKey}' is disabled. Email not sent", notificationKey);
            return Guid.Empty;
        }

        // The default receiver is used when the notification's own receiver is null, empty or only
        // whitespace.
        var receiver = _options.Value.DefaultReceiver;
        if (!string.IsNullOrWhiteSpace(matchedNotification.Receiver))
        {
            receiver = matchedNotification.Receiver;
            _logger.LogDebug("Using notification-specific receiver for '{NotificationKey}': {Receiver}", notificationKey, receiver);
        }
        else
        {
            _logger.LogDebug("Using default receiver for '{NotificationKey}': {Receiver}", notificationKey, receiver);
        }

        _logger.LogInformation("Sending notification email '{NotificationKey}' to {Receiver}", notificationKey, receiver);

        // SendEmailAsync checks the global Enabled flag again, so an enabled notification still
        // yields Guid.Empty when the whole API is switched off.
        return await SendEmailAsync(receiver, subject, htmlMessage, customId);
    }

    #endregion

    #region Private Fields

    private readonly HttpClient _client;
    private readonly IOptions<CommunicationApi> _options;
    private readonly ILogger<CommunicationClient> _logger;

    #endregion

    #region Constructors and Destructors

    public CommunicationClient(HttpClient client, IOptions<CommunicationApi> options, ILogger<CommunicationClient> logger)
    {
        _client = client;
        _options = options;
        _logger = logger;
    }

    #endregion
}
