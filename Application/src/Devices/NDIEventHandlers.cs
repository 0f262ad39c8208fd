/*
 * Turns the hub's NDI camera command events into NDI command models and hands each one to the NDI
 * camera service. Fields are copied one by one, so a field added to a command must be copied here
 * too.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Events;
using MediatR;

namespace Application.Devices;

/// <summary>
/// Passes the hub's NDI camera commands on to the NDI cameras found on the network.
/// </summary>
public class NDIEventHandlers : INotificationHandler<NDIPTZCommandEvent>, INotificationHandler<NDIPresetCommandEvent>
{
    private readonly INDICameraService ndiCameraService;

    public NDIEventHandlers(INDICameraService ndiCameraService)
    {
        this.ndiCameraService = ndiCameraService;
    }

    public Task Handle(NDIPTZCommandEvent notification, CancellationToken cancellationToken)
    {
        var command = notification.PTZCommand;
        // The service's task is returned without being awaited, and the cancellation token is not
        // passed on.
        return ndiCameraService.SendPTZCommand(new NDIPTZCommand { Uri = command.Uri, Pan = command.Pan, Tilt = command.Tilt, Zoom = command.Zoom });
    }

    public Task Handle(NDIPresetCommandEvent notification, CancellationToken cancellationToken)
    {
        var command = notification.PresetCommand;
        return ndiCameraService.SwitchToNDIPreset(new NDIPresetCommand { Uri = command.Uri, PresetNumber = command.PresetNumber, Speed = command.Speed });
    }
}
