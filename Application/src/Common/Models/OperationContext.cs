namespace Application.Common.Models;

/// <summary>
/// The correlation id of the operation that is running; it flows with the async calls it makes.
/// </summary>
public static class OperationContext
{
    private static readonly AsyncLocal<string?> correlationId = new();

    public static string? CorrelationId
    {
        get => correlationId.Value;
        set => correlationId.Value = value;
    }

    public static string GenerateCorrelationId() => Guid.NewGuid().ToString("N").Substring(0, 12);
}
