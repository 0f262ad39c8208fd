namespace Application.Common.Models;

/// <summary>
/// The "CommunicationApi" settings section: mail through the communication API.
/// </summary>
public class CommunicationApi
{
    public bool Enabled { get; set; }

    public string DefaultReceiver { get; set; } = string.Empty;

    public List<CommunicationApiNotification> Notifications { get; set; } = new();
}

/// <summary>
/// A notification that may be mailed; a blank Receiver means the default receiver.
/// </summary>
public class CommunicationApiNotification
{
    public string Name { get; set; } = string.Empty;

    public bool Enabled { get; set; }

    public string? Receiver { get; set; }
}
