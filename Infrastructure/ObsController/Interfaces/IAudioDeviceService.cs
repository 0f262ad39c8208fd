/*
 * Declares lookups of this machine's audio capture devices by id and by name, an availability
 * check by id, and the machine's default device.
 */
using Domain.Entities;

namespace Infrastructure.ObsController.Interfaces;

/// <summary>
/// The audio capture devices of this machine.
/// </summary>
public interface IAudioDeviceService
{
    Task<IEnumerable<AudioDeviceConfiguration>> GetAvailableAudioDevicesAsync();

    Task<AudioDeviceConfiguration?> FindDeviceByIdAsync(string deviceId);

    Task<AudioDeviceConfiguration?> FindDeviceByNameAsync(string deviceName);

    Task<bool> IsDeviceAvailableAsync(string deviceId);

    Task<AudioDeviceConfiguration?> GetDefaultAudioDeviceAsync();
}
