/*
 * Lists active audio capture endpoints through NAudio's Core Audio enumerator and turns each into
 * an AudioDeviceConfiguration with a name, an ID, a default flag and a local-time stamp. The
 * lookup and availability methods all start from that list, so every call enumerates the hardware
 * again and no cache is kept. Failures are logged, not thrown, and the caller gets an empty or
 * partial list, or null. All the work runs synchronously and is returned as already completed
 * Tasks.
 */
using NAudio.CoreAudioApi;
using Infrastructure.ObsController.Interfaces;
using Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Infrastructure.ObsController.Service;

public class AudioDeviceService : IAudioDeviceService
{
    private readonly ILogger<AudioDeviceService> logger;

    public AudioDeviceService(ILogger<AudioDeviceService> logger)
    {
        this.logger = logger;
    }

    public Task<IEnumerable<AudioDeviceConfiguration>> GetAvailableAudioDevicesAsync()
    {
        var audioDevices = new List<AudioDeviceConfiguration>();

        try
        {
            // IsDefaultDevice reuses this enumerator for each device, and the enumerator is
            // disposed when the method returns.
            using var enumerator = new MMDeviceEnumerator();
            var devices = enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active);

            foreach (var device in devices)
            {
                // A try around each device lets one unreadable endpoint be skipped while the
                // others are still listed.
                try
                {
                    var audioDevice = new AudioDeviceConfiguration
                    {
                        DeviceName = device.FriendlyName,
                        DeviceId = ConvertToObsDeviceId(device.ID),
                        IsDefault = IsDefaultDevice(enumerator, device),
                        LastValidated = DateTime.Now,
                        IsAvailable = true
                    };

                    audioDevices.Add(audioDevice);
                    
                    logger.LogDebug("Found audio device: {DeviceName} with ID: {DeviceId}", 
                        audioDevice.DeviceName, audioDevice.DeviceId);
                }
                catch (Exception ex)
                {
                    // The name is not read again here: it may be what failed.
                    logger.LogWarning(ex, "Failed to process an audio device");
                }
                finally
                {
                    // Released in finally so each endpoint is freed even when reading its
                    // properties throws.
                    device.Dispose();
                }
            }

            logger.LogInformation("Found {Count} available audio capture devices", audioDevices.Count);
        }
        catch (Exception ex)
        {
            // If enumeration fails partway, the devices already added are still returned, so the
            // result may be partial or empty.
            logger.LogError(ex, "Failed to enumerate audio devices");
        }

        return Task.FromResult<IEnumerable<AudioDeviceConfiguration>>(audioDevices);
    }

    public async Task<AudioDeviceConfiguration?> FindDeviceByIdAsync(string deviceId)
    {
        var devices = await GetAvailableAudioDevicesAsync();
        // Matching ignores case with ordinal rules, and if two devices share an ID, the first one
        // enumerated wins.
        var device = devices.FirstOrDefault(d => d.DeviceId.Equals(deviceId, StringComparison.OrdinalIgnoreCase));
        
        if (device != null)
        {
            logger.LogDebug("Found device by ID: {DeviceId} -> {DeviceName}", deviceId, device.DeviceName);
        }
        else
        {
            logger.LogWarning("Device ID not found: {DeviceId}", deviceId);
        }

        return device;
    }

    public async Task<AudioDeviceConfiguration?> FindDeviceByNameAsync(string deviceName)
    {
        var devices = await GetAvailableAudioDevicesAsync();
        // An exact name is tried first, then a substring. For example, "usb" matches "USB
        // Microphone" only if no device is named exactly "usb", and the first device containing it
        // wins.
        var device = devices.FirstOrDefault(d => d.DeviceName.Equals(deviceName, StringComparison.OrdinalIgnoreCase))
                  ?? devices.FirstOrDefault(d => d.DeviceName.Contains(deviceName, StringComparison.OrdinalIgnoreCase));

        if (device != null)
        {
            logger.LogDebug("Found device by name: {DeviceName} -> {DeviceId}", deviceName, device.DeviceId);
        }
        else
        {
            logger.LogWarning("Device name not found: {DeviceName}", deviceName);
        }

        return device;
    }

    public async Task<bool> IsDeviceAvailableAsync(string deviceId)
    {
        var device = await FindDeviceByIdAsync(deviceId);
        return device != null;
    }

    public Task<AudioDeviceConfiguration?> GetDefaultAudioDeviceAsync()
    {
        AudioDeviceConfiguration? defaultDevice = null;

        try
        {
            using var enumerator = new MMDeviceEnumerator();
            // This is the same default-endpoint query that IsDefaultDevice uses, so this result
            // agrees with the IsDefault flags in the list.
            using var defaultAudioDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);

            if (defaultAudioDevice != null)
            {
                defaultDevice = new AudioDeviceConfiguration
                {
                    DeviceName = defaultAudioDevice.FriendlyName,
                    DeviceId = ConvertToObsDeviceId(defaultAudioDevice.ID),
                    IsDefault = true,
                    LastValidated = DateTime.Now,
                    IsAvailable = true
                };

                logger.LogInformation("Default audio device: {DeviceName}", defaultDevice.DeviceName);
            }
        }
        catch (Exception ex)
        {
            // If there is no default capture endpoint or the query fails, null is returned after
            // logging.
            logger.LogError(ex, "Failed to get default audio device");
        }

        return Task.FromResult(defaultDevice);
    }

    private string ConvertToObsDeviceId(string windowsDeviceId)
    {
        // Returns the endpoint ID unchanged, so DeviceId and lookups by ID use the Core Audio
        // endpoint ID as is.
        return windowsDeviceId;
    }

    private bool IsDefaultDevice(MMDeviceEnumerator enumerator, MMDevice device)
    {
        try
        {
            using var defaultDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);
            // The default endpoint is queried again for every device, and any failure yields false
            // instead of stopping the listing.
            return defaultDevice.ID == device.ID;
        }
        catch
        {
            return false;
        }
    }
}
