/*
 * Holds a snapshot of receiver connection and message counters as plain settable properties with
 * no logic, so whatever fills it decides each value.
 */
namespace Infrastructure.LegacyReceiver;

/// <summary>
/// Health status information for SignalR receiver monitoring
/// </summary>
public class SignalRHealthStatus
{
    public bool IsConnected { get; set; }
    /// <summary>
    /// These three flags are independent, and nothing here keeps them mutually exclusive.
    /// </summary>
    public bool IsHealthy { get; set; }
    public bool IsDegraded { get; set; }
    public bool IsUnhealthy { get; set; }
    /// <summary>
    /// Starts as an empty string rather than null until a state is assigned.
    /// </summary>
    public string ConnectionState { get; set; } = string.Empty;
    public DateTime LastSuccessfulConnection { get; set; }
    public DateTime LastConnectionAttempt { get; set; }
    public TimeSpan TimeSinceLastSuccess { get; set; }
    public int ConsecutiveFailures { get; set; }
    public int TotalReconnectionAttempts { get; set; }
    public long TotalMessagesReceived { get; set; }
    public long TotalMessagesFailed { get; set; }
    public double ErrorRate { get; set; }
    public int ActiveBackgroundTasks { get; set; }
}
