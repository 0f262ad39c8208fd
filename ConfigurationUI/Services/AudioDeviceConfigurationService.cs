using Application.Common.Models;
using Infrastructure.ObsController.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace ConfigurationUI.Services;

/// <summary>
/// The capture devices of this machine, and the one the settings name for OBS
/// (ConnectionOptions.Obs.AudioDevice), for the tool's audio tab.
/// </summary>
public class AudioDeviceConfigurationService
{
    private readonly IAudioDeviceService audioDeviceService;
    private readonly IOptions<ConnectionOptions> options;
    private readonly ILogger<AudioDeviceConfigurationService> logger;

    public AudioDeviceConfigurationService(IAudioDeviceService audioDeviceService, IOptions<ConnectionOptions> options, ILogger<AudioDeviceConfigurationService> logger)
    {
        this.audioDeviceService = audioDeviceService;
        this.options = options;
        this.logger = logger;
    }

    /// <summary>The settings in memory, which the tool shows and saves.</summary>
    public ConnectionOptions Settings => options.Value;

    public async Task<List<AudioDeviceItem>> GetAudioDeviceItemsAsync()
    {
        var devices = await audioDeviceService.GetAvailableAudioDevicesAsync();
        return devices.Select(d => new AudioDeviceItem(d.DeviceName, d.DeviceId, d.IsDefault)).ToList();
    }

    /// <summary>The device the settings name, or null when they name none.</summary>
    public Task<AudioDeviceItem?> GetCurrentSelectedDeviceAsync()
    {
        var device = options.Value.Obs.AudioDevice;
        return Task.FromResult(string.IsNullOrEmpty(device.PreferredDeviceId)
            ? null
            : new AudioDeviceItem(device.PreferredDeviceName, device.PreferredDeviceId, false));
    }

    /// <summary>
    /// Success when the named device is present, a warning when no device is named (OBS then
    /// takes the default one), an error when the named device is not present.
    /// </summary>
    public async Task<AudioDeviceValidation> ValidateCurrentDeviceAsync()
    {
        var device = options.Value.Obs.AudioDevice;
        if (string.IsNullOrEmpty(device.PreferredDeviceId))
        {
            return new AudioDeviceValidation(ValidationSeverity.Warning, "No audio device selected: OBS uses the default device.");
        }

        if (await audioDeviceService.IsDeviceAvailableAsync(device.PreferredDeviceId))
        {
            return new AudioDeviceValidation(ValidationSeverity.Success, $"Audio device available: {device.PreferredDeviceName}");
        }

        logger.LogWarning("The configured audio device {DeviceName} ({DeviceId}) is not available", device.PreferredDeviceName, device.PreferredDeviceId);
        return new AudioDeviceValidation(ValidationSeverity.Error, $"Audio device not found: {device.PreferredDeviceName}");
    }
}

/// <summary>
/// A capture device as the device lists show it.
/// </summary>
public class AudioDeviceItem(string deviceName, string deviceId, bool isDefault)
{
    public string DeviceName { get; } = deviceName;

    public string DeviceId { get; } = deviceId;

    public bool IsDefault { get; } = isDefault;

    public override string ToString() => IsDefault ? $"{DeviceName} (default)" : DeviceName;
}

public enum ValidationSeverity
{
    Success,
    Warning,
    Error
}

public class AudioDeviceValidation(ValidationSeverity severity, string message)
{
    public ValidationSeverity Severity { get; } = severity;

    public string Message { get; } = message;
}
