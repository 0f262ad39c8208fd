using System;
using System.Threading.Tasks;
using Application.Common.Interfaces;
using Domain.Entities.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Logging;

namespace Infrastructure.Database
{
    /// <summary>
    /// Also implements IDBContext, so one scoped instance can serve callers of either type.
    /// </summary>
    public class DBContext : DbContext, IDBContext
    {
        public DBContext(DbContextOptions<DBContext> options) : base(options)
        {
        }

        /// <summary>
        /// SQLite table names are case-insensitive, so the lowercase "settings" table created below
        /// answers to this set.
        /// </summary>
        public DbSet<Setting> Settings { get; set; }
        public DbSet<BroadcastStatus> BroadcastStatus { get; set; }
        public DbSet<BroadcastCameraStatus> BroadcastCameraStatus { get; set; }

        /// <summary>
        /// Cascade here makes EF delete tracked camera rows along with their broadcast; the raw
        /// schema's ON DELETE CASCADE does the same inside the database.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Configure relationships if needed
            modelBuilder.Entity<BroadcastStatus>()
                .HasMany(b => b.BroadcastCameraStatus)
                .WithOne(bc => bc.BroadcastStatus)
                .HasForeignKey(bc => bc.BroadcastStatusId)
                .OnDelete(DeleteBehavior.Cascade);

            base.OnModelCreating(modelBuilder);
        }

        public async Task EnsureDatabaseCreated()
        {
            // The logger may be null, and every logging call uses ?. so logging is simply skipped
            // then.
            var logger = this.GetService<ILoggerFactory>()?.CreateLogger<DBContext>();
            
            // Open connection explicitly to prevent SQLite "database is locked" errors
            await this.Database.OpenConnectionAsync();
            // The finally block closes the connection whether the statements succeed or throw.
            try
            {
                logger?.LogDebug("Ensuring database schema is created");
                
                // Enable foreign key constraints for SQLite
                logger?.LogDebug("Enabling SQLite foreign key constraints");
                await this.Database.ExecuteSqlRawAsync("PRAGMA foreign_keys = ON;");
                
                // Create Settings table
                logger?.LogDebug("Creating Settings table if not exists");
                // IF NOT EXISTS makes reruns harmless, but an existing table is never altered, so
                // column changes here do not reach databases that already exist.
                await this.Database.ExecuteSqlRawAsync(@"CREATE TABLE IF NOT EXISTS settings (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    `Key` TEXT NOT NULL,
                    `Value` TEXT
                )");

                // Create BroadcastStatus table
                logger?.LogDebug("Creating BroadcastStatus table if not exists");
                await this.Database.ExecuteSqlRawAsync(@"CREATE TABLE IF NOT EXISTS BroadcastStatus (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    BroadcastId INTEGER,
                    CategoryId INTEGER,
                    BroadcastStarted DATETIME,
                    BroadcastEnded DATETIME,
                    CpuUsage REAL,
                    MemoryUsage REAL,
                    FPS REAL,
                    StudioVersion TEXT,
                    PluginVersion TEXT,
                    DisplayVersion REAL
                )");

                // Create BroadcastCameraStatus table
                logger?.LogDebug("Creating BroadcastCameraStatus table if not exists");
                // Each camera row points to its broadcast through BroadcastStatusId, matching the
                // HasForeignKey mapping in OnModelCreating.
                await this.Database.ExecuteSqlRawAsync(@"CREATE TABLE IF NOT EXISTS BroadcastCameraStatus (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    BroadcastStatusId INTEGER,
                    Pubpoint TEXT,
                    IsRecording INTEGER,
                    IsStreaming INTEGER,
                    IsPaused INTEGER,
                    StreamDuration INTEGER,
                    StreamBytesSent INTEGER,
                    StreamSkippedFrames INTEGER,
                    StreamTotalFrames INTEGER, 
                    CurrentScene TEXT,
                    CameraId INTEGER,
                    FOREIGN KEY (BroadcastStatusId) REFERENCES BroadcastStatus(Id) ON DELETE CASCADE
                )");
                logger?.LogInformation("Database schema initialized successfully");
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Failed to ensure database schema creation");
                // A bare throw rethrows the original exception with its stack trace after logging
                // it.
                throw;
            }
            finally
            {
                await this.Database.CloseConnectionAsync();
            }
        }
        
        /// <summary>
        /// Makes no schema change yet: only two debug messages run between opening and closing the
        /// connection.
        /// </summary>
        public async Task UpdateDatabaseSchema()
        {
            var logger = this.GetService<ILoggerFactory>()?.CreateLogger<DBContext>();
            
            // Open connection explicitly to prevent SQLite "database is locked" errors
            await this.Database.OpenConnectionAsync();
            try
            {
                logger?.LogDebug("Checking for database schema updates");
                logger?.LogDebug("Database schema check completed");
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Error while updating database schema");
                throw;
            }
            finally
            {
                await this.Database.CloseConnectionAsync();
            }
        }
    }
}
