/*
 * Four plain data models for monitoring and configuration: per-camera streaming readings,
 * per-category auto-stop and file-cleaner settings with an allowed broadcast window, per-computer
 * resource and uptime readings, and file-cleaner rules that carry a ConfigurationId. None has
 * methods; they only carry values and refer to each other through integer ids.
 */
namespace Domain.Entities.Legacy;

public class ABSCameraMonitorModel
{
    public int Id { get; set; }

    public int BroadcastId { get; set; }

    public int CameraId { get; set; }

    public string? PubPoint { get; set; }

    public int TotalStreamTime { get; set; }

    public float FPS { get; set; }

    public float Strain { get; set; }

    public int KbitPerSecond { get; set; }

    public int BytesPerSecond { get; set; }

    public bool IsStreaming { get; set; }

    public bool IsRecording { get; set; }

    public bool IsPaused { get; set; }

    public int TotalFrames { get; set; }

    public int DroppedFrames { get; set; }

    public string? APIVersion { get; set; }

    public string? OBSVersion { get; set; }

    public string? PluginVersion { get; set; }

    public DateTime? BroadcastStarted { get; set; }

    public DateTime? BroadcastEnded { get; set; }

    public DateTime LastReported { get; set; }

    public int CurrentSceneId { get; set; }

    public string? CurrentSceneName { get; set; }
}

public class ABSCategoryConfigurationModel
{
    public int Id { get; set; }

    public bool AutoStopEnabled { get; set; }

    /// <summary>
    /// Plain minute count; nothing here enforces a range, so zero or negative values pass through
    /// unchanged.
    /// </summary>
    public int AutoStopMaxBroadcasDurationInMinutes { get; set; }

    public bool FileCleanerEnabled { get; set; }


    /// <summary>
    /// Either bound may be null, and nothing here checks that From comes before To.
    /// </summary>
    public TimeSpan? BroadcastAllowedFrom { get; set; }

    public TimeSpan? BroadcastAllowedTo { get; set; }


}



public class ABSComputerMonitorModel
{
    public int MonitorId { get; set; }

    public int CustomerId { get; set; }

    public int SectionId { get; set; }

    public string? SourceServer { get; set; }

    public string? IPExternal { get; set; }

    public string? IPInternal { get; set; }

    public string? Hostname { get; set; }

    /// <summary>
    /// CPUTotal starts at 100 and CPUWarning at 90 unless they are set; MemoryWarning has no
    /// default and starts at 0.
    /// </summary>
    public long CPUTotal { get; set; } = 100;

    public long CPUUsed { get; set; }

    public long CPUWarning { get; set; } = 90;

    /// <summary>
    /// The memory totals are unsigned 64-bit while MemoryWarning is a signed long, so comparing
    /// them needs a conversion.
    /// </summary>
    public ulong MemoryTotal { get; set; }

    public ulong MemoryUsed { get; set; }

    public long MemoryWarning { get; set; }

    public string? OSTitle { get; set; }

    public string? OSVersion { get; set; }

    public string? SystemUsername { get; set; }

    public string? SystemDomain { get; set; }

    /// <summary>
    /// Uptime is split over four integer fields, from days down to seconds, rather than held as one
    /// duration.
    /// </summary>
    public int UptimeDays { get; set; }

    public int UptimeHours { get; set; }

    public int UptimeMinutes { get; set; }

    public int UptimeSconds { get; set; }

    public bool TeamViewerRunning { get; set; }

    public DateTime? FirstReportedIn { get; set; }

    public DateTime? LastReportedIn { get; set; }
}
public class ABSFileCleanerRuleModel
{
    public int Id { get; set; }

    public int ConfigurationId { get; set; }

    public string? Directory { get; set; }

    public string? FileExtension { get; set; }

    public string? ArchiveFileName { get; set; }

    public int DaysToKeep { get; set; }

    /// <summary>
    /// Delete and Archive are independent flags; nothing here prevents both or neither from being
    /// set.
    /// </summary>
    public bool Delete { get; set; }

    public bool Archive { get; set; }

    public bool Recursive { get; set; }

    public bool Enabled { get; set; }

}
