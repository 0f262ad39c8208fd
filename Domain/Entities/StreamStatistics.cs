/*
 * Groups one camera's statistics for a broadcast into three parts: application, streaming and
 * recording. Each part starts as an empty instance, so the nested properties can be read on a new
 * object without null checks. The fields mirror BroadcastStatus and BroadcastCameraStatus, split
 * by concern.
 */
namespace Domain.Entities
{
    public class StreamStatistics
    {
        public int BroadcastId { get; set; }

        public int CategoryId { get; set; }

        public string? Name { get; set; }

        public string? Pubpoint { get; set; }

        public int CameraId { get; set; }

        public ApplicationStatistics Application { get; set; } = new();

        public StreamingStatistics Streaming { get; set; } = new();

        public RecordingStatistics Recording { get; set; } = new();


    }

    public class ApplicationStatistics
    {
        public double FPS { get; set; }

        public double MemoryUsage { get; set; }

        public double CpuUsage { get; set; }

        public string? StudioVersion { get; set; }

        public double DisplayVersion { get; set; }

        public string? PluginVersion { get; set; }

    }

    public class StreamingStatistics
    {
        /// <summary>
        /// Counters are 64-bit, matching the long columns in BroadcastCameraStatus.
        /// </summary>
        public long Duration { get; set; }

        public long SkippedFrames { get; set; }

        public long TotalFrames { get; set; }

        public long BytesSent { get; set; }

        public bool IsStreaming { get; set; }

        public bool IsPaused { get; set; }

        public string? CurrentScene { get; set; }

    }

    public class RecordingStatistics
    {
        public bool IsRecording { get; set; }

    }
}
