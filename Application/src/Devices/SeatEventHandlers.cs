/*
 * Both seat notifications come through MediatR, and each reads the current
 * AutomaticCameraController settings when it runs. Activation unmutes the microphone, recalls the
 * preset, waits, and then checks the broadcast's state. Deactivation mutes, then checks the state
 * at once. Scene changes go to IVideoStreamService by broadcast id.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Application.Common.Models.Microphones;
using Domain.Constants;
using Domain.Enums;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Application.Devices;

/// <summary>
/// Follows the seat that has the floor, as ConnectionOptions.AutomaticCameraController allows: its
/// microphone is opened and closed, and its camera is moved to the seat's preset before the
/// broadcast shows the speaker scene, and the live scene again when the seat is done. Only a
/// broadcast that is on air switches scenes: a paused one stays on its pause scene.
/// </summary>
public class SeatEventHandlers : INotificationHandler<SeatActivatedEvent>, INotificationHandler<SeatDeactivatedEvent>
{
    private readonly ICameraService cameraService;
    private readonly IMicrophoneService microphoneService;
    private readonly IVideoStreamService videoStreamService;
    private readonly IStateService stateService;
    private readonly IOptionsMonitor<ConnectionOptions> options;
    private readonly ILogger<SeatEventHandlers> logger;

    public SeatEventHandlers(ICameraService cameraService, IMicrophoneService microphoneService, IVideoStreamService videoStreamService,
        IStateService stateService, IOptionsMonitor<ConnectionOptions> options, ILogger<SeatEventHandlers> logger)
    {
        this.cameraService = cameraService;
        this.microphoneService = microphoneService;
        this.videoStreamService = videoStreamService;
        this.stateService = stateService;
        this.options = options;
        this.logger = logger;
    }

    /// <summary>
    /// Read anew on each use, so settings that change during the activation delay can take effect
    /// before the scene check.
    /// </summary>
    private AutomaticCameraControllerOptions Controller => options.CurrentValue.AutomaticCameraController;

    /// <summary>
    /// Both flags must be true; if either is false, the camera and the scenes are left untouched.
    /// </summary>
    private bool CameraOn => Controller.AutomaticCameraEnabled && Controller.CameraController.CameraEnabled;

    private bool MicrophoneOn => Controller.AutomaticMicrophoneEnabled && Controller.AudioController.AudioEnabled;

    public async Task Handle(SeatActivatedEvent notification, CancellationToken cancellationToken)
    {
        logger.LogInformation("Seat activated: camera {CameraUri} preset {Preset}, microphone {MicrophoneId}", notification.CameraUri, notification.CameraPreset, notification.MicrophoneId);
        // The microphone is awaited first, so the speaker is heard while the camera moves and
        // during the delay.
        if (MicrophoneOn)
        {
            await microphoneService.Unmute(Microphone(notification), cancellationToken);
        }

        if (CameraOn)
        {
            await cameraService.RecallPresetAsync(notification.CameraUri, notification.CameraPreset, cancellationToken);
            // The camera moves before the speaker is shown.
            await Task.Delay(TimeSpan.FromSeconds(Controller.AutomaticCameraChangeDelay), cancellationToken);
            // The state is read only after the delay, so a broadcast paused or stopped meanwhile
            // keeps its scene.
            await ChangeSceneIfOnAir(notification.BroadcastId, BroadcastStrings.BroadcastSpeakerScene, cancellationToken);
        }
    }

    public async Task Handle(SeatDeactivatedEvent notification, CancellationToken cancellationToken)
    {
        logger.LogInformation("Seat deactivated: microphone {MicrophoneId}", notification.MicrophoneId);
        if (MicrophoneOn)
        {
            await microphoneService.Mute(Microphone(notification), cancellationToken);
        }

        // Scenes follow CameraOn here too: with the camera switch off, the live scene is not set
        // back.
        if (CameraOn)
        {
            await ChangeSceneIfOnAir(notification.BroadcastId, BroadcastStrings.BroadcastLiveScene, cancellationToken);
        }
    }

    private async Task ChangeSceneIfOnAir(int broadcastId, string sceneName, CancellationToken cancellationToken)
    {
        // Only Broadcasting passes; Idle, which an unknown broadcast reads as, and every other
        // state leave the scene as it is.
        if (stateService.GetState(broadcastId).BroadcastState == BroadcastState.Broadcasting)
        {
            await videoStreamService.ChangeSceneAsync(broadcastId, sceneName, cancellationToken);
        }
    }

    /// <summary>
    /// The microphone address comes from the event, not from
    /// AudioController.MicrophoneControllerUri.
    /// </summary>
    private static Microphone Microphone(SeatChangedEvent seat) => new() { Id = seat.MicrophoneId, Url = seat.MicrophoneControllerUri };
}
