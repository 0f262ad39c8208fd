/*
 * Data-annotated entity storing one broadcast's status snapshot: start and end times, CPU, memory
 * and FPS readings, and studio and plugin versions. It also owns a collection of per-camera status
 * rows that refer back to it by BroadcastStatusId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Domain.Entities.Database;

public class BroadcastStatus()
{
    [Key]
    public int Id { get; set; }

    public int BroadcastId { get; set; }

    public int CategoryId { get; set; }

    public DateTime? BroadcastStarted { get; set; }

    public DateTime? BroadcastEnded { get; set; }

    public double CpuUsage { get; set; }

    public double MemoryUsage { get; set; }

    public double FPS { get; set; }

    public string? StudioVersion { get; set; }

    public string? PluginVersion { get; set; }

    public double DisplayVersion { get; set; }


    public ICollection<BroadcastCameraStatus> BroadcastCameraStatus { get; set; } =
        new List<BroadcastCameraStatus>();

    


}
