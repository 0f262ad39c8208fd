/*
 * Data-annotated row holding one camera's state within a broadcast status snapshot: recording,
 * streaming and paused flags, frame and byte counters, and the current scene.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Domain.Entities.Database;


public class BroadcastCameraStatus
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// The setter is private, so code outside this class cannot assign it; the ForeignKey attribute
    /// on BroadcastStatus names this property as that relation's key.
    /// </summary>
    public int BroadcastStatusId { get; private set; }

    public string? Pubpoint { get; set; }
    
    public bool IsRecording { get; set; }

    public bool IsStreaming { get; set; }

    public bool IsPaused { get; set; }

    public long StreamDuration { get; set; }

    public long StreamBytesSent { get; set; }

    public long StreamSkippedFrames { get; set; }

    public long StreamTotalFrames { get; set; }

    public string? CurrentScene { get; set; }

    public int CameraId { get; set; }

    [ForeignKey("BroadcastStatusId")]
    public BroadcastStatus BroadcastStatus { get; set; }



}
