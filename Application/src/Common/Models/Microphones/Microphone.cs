namespace Application.Common.Models.Microphones;

/// <summary>
/// A microphone of the controller at Url.
/// </summary>
public class Microphone
{
    public string? Id { get; set; }

    public string? Url { get; set; }
}
