namespace Application.Common.Models;

/// <summary>
/// The "PublisherOptions" settings section: how a notification reaches its handlers.
/// </summary>
public class PublisherOptions
{
    /// <summary>"TaskWhenAll" runs the handlers together, "ForeachAwait" one after another.</summary>
    public string Type { get; set; } = "ForeachAwait";
}
