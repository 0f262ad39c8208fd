namespace Application.Common.Interfaces;

/// <summary>
/// The PTZ cameras of the meeting room, reached at their own addresses.
/// </summary>
public interface ICameraService
{
    /// <summary>Moves the camera at cameraUri to a stored preset.</summary>
    Task RecallPresetAsync(string cameraUri, string preset, CancellationToken cancellationToken);
}
