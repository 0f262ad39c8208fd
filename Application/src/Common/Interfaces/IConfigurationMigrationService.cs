namespace Application.Common.Interfaces;

/// <summary>
/// Moves the customer's settings from appsettings.json into appsettings.user.json once.
/// </summary>
public interface IConfigurationMigrationService
{
    /// <summary>True when a new user settings file was written.</summary>
    Task<bool> MigrateIfNeededAsync();
}
