namespace Application.Common.Models;

/// <summary>
/// A mail for the communication API.
/// </summary>
public class CommunicationEmail
{
    public string To { get; set; } = string.Empty;

    public string Subject { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    public string? CustomId { get; set; }
}

/// <summary>
/// The communication API's answer to a mail.
/// </summary>
public class CommunicationEmailStatus
{
    public Guid Id { get; set; }
}
