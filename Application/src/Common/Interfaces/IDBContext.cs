using Domain.Entities.Database;
using Microsoft.EntityFrameworkCore;

namespace Application.Common.Interfaces;

/// <summary>
/// The backend's local SQLite database.
/// </summary>
public interface IDBContext
{
    DbSet<Setting> Settings { get; }

    DbSet<BroadcastStatus> BroadcastStatus { get; }

    DbSet<BroadcastCameraStatus> BroadcastCameraStatus { get; }

    /// <summary>Creates the tables that do not exist yet.</summary>
    Task EnsureDatabaseCreated();

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
