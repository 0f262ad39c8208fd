using Application.Common.Interfaces;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Infrastructure.Services;

/// <summary>
/// Service to migrate customer-specific configuration from appsettings.json to appsettings.user.json
/// </summary>
public class ConfigurationMigrationService : IConfigurationMigrationService
{
    private readonly ILogger<ConfigurationMigrationService> _logger;
    private readonly string _appSettingsPath;
    private readonly string _userSettingsPath;
    private readonly string _backupPath;
    private readonly JsonSerializerOptions _jsonOptions;

    /// <summary>
    /// All paths sit beside the executable, not the working directory, so the migration finds the
    /// files however the app is launched.
    /// </summary>
    public ConfigurationMigrationService(ILogger<ConfigurationMigrationService> logger)
    {
        _logger = logger;
        var basePath = AppDomain.CurrentDomain.BaseDirectory;
        _appSettingsPath = Path.Combine(basePath, "appsettings.json");
        _userSettingsPath = Path.Combine(basePath, "appsettings.user.json");
        _backupPath = Path.Combine(basePath, "appsettings.json.backup");
        _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true
        };
    }

    /// <summary>
    /// Checks if migration is needed and performs it
    /// </summary>
    public async Task<bool> MigrateIfNeededAsync()
    {
        // Returns true only when a new user settings file was written; any failure is logged and
        // reported as false so startup continues.
        try
        {
            // Check if user settings already exist
            if (File.Exists(_userSettingsPath))
            {
                _logger.LogInformation("Configuration migration skipped - appsettings.user.json already exists");
                return false;
            }

            // Check if appsettings.json exists
            if (!File.Exists(_appSettingsPath))
            {
                _logger.LogWarning("Cannot migrate - appsettings.json not found at: {Path}", _appSettingsPath);
                return false;
            }

            _logger.LogInformation("Starting configuration migration from appsettings.json to appsettings.user.json");

            // Read appsettings.json
            var appSettingsJson = await File.ReadAllTextAsync(_appSettingsPath);
            // Parsed before the backup and write so a malformed file aborts without creating
            // anything.
            var appSettings = JsonSerializer.Deserialize<JsonElement>(appSettingsJson, _jsonOptions);

            // Create backup of original file
            await CreateBackupAsync();

            // Extract customer-specific settings and create user settings file
            await MigrateSettingsAsync(appSettings);

            _logger.LogInformation("Configuration migration completed successfully");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to migrate configuration. Application will continue with existing appsettings.json");
            return false;
        }
    }

    /// <summary>
    /// Creates a backup of the original appsettings.json
    /// </summary>
    private async Task CreateBackupAsync()
    {
        try
        {
            // An existing backup is kept, so a second migration never overwrites the first
            // original copy.
            if (File.Exists(_backupPath))
            {
                _logger.LogInformation("Backup already exists at: {Path}", _backupPath);
                return;
            }

            // A failed copy only logs a warning; the migration still writes the user file without
            // a backup.
            File.Copy(_appSettingsPath, _backupPath);
            _logger.LogInformation("Created backup of appsettings.json at: {Path}", _backupPath);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to create backup, but continuing with migration");
        }
    }

    /// <summary>
    /// Migrates customer-specific settings to user settings file
    /// </summary>
    private async Task MigrateSettingsAsync(JsonElement settings)
    {
        // For legacy deployments, we create an empty user settings file with migration metadata
        // This signals to future deployments to preserve this file
        var userSettings = new Dictionary<string, object>
        {
            ["_migrated"] = true,
            ["_migrationDate"] = DateTime.UtcNow.ToString("O"),
            ["_note"] = "Auto-migrated from appsettings.json. This file contains customer-specific configuration."
        };

        // Copy all settings to user settings for this deployment to work immediately
        // Future deployments will preserve this file
        foreach (var property in settings.EnumerateObject())
        {
            // Top-level keys from the source overwrite the metadata entries of the same name, e.g.
            // a source key "_note" replaces the generated note.
            userSettings[property.Name] = JsonSerializer.Deserialize<object>(property.Value.GetRawText());
        }

        // Write user settings file
        var userSettingsJson = JsonSerializer.Serialize(userSettings, _jsonOptions);
        // Written last, so the existence check above only sees a file once the whole content is
        // ready; a crash mid-write can still leave a partial file that blocks later runs.
        await File.WriteAllTextAsync(_userSettingsPath, userSettingsJson);

        _logger.LogInformation("Migrated configuration to: {Path}", _userSettingsPath);
        _logger.LogInformation("Original configuration backed up to: {Path}", _backupPath);
        _logger.LogWarning("IMPORTANT: Future deployments should NOT overwrite appsettings.user.json");
    }
}
