/*
 * Drives the room's microphones one Microphone model at a time. The scan takes no microphone and
 * returns nothing.
 */
using Application.Common.Models.Microphones;

namespace Application.Common.Interfaces;

/// <summary>
/// The microphone controller of the meeting room.
/// </summary>
public interface IMicrophoneService
{
    Task IdentifyMicrophone(Microphone microphone, CancellationToken cancellationToken);

    Task Mute(Microphone microphone, CancellationToken cancellationToken);

    Task ScanForMicrophones(CancellationToken cancellationToken);

    Task Unmute(Microphone microphone, CancellationToken cancellationToken);
}
