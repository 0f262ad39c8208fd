namespace Application.Common.Interfaces;

/// <summary>
/// Sends mail through the communication API; Guid.Empty means not sent.
/// </summary>
public interface IEmailSender
{
    Task<Guid> SendEmailAsync(string email, string subject, string htmlMessage, string? customId = null);

    Task<Guid> SendEmailNotificationKeyAsync(string notificationKey, string subject, string htmlMessage, string? customId = null);
}
