/*
 * Turns each lifecycle event into a single call on the USB lamp service and keeps no state of its
 * own. Whichever event is handled last decides the lamp, so events handled out of order leave the
 * wrong color. Transitional events flash and settled ones show a steady color. The cancellation
 * token never reaches the lamp.
 */
using Application.Common.Interfaces;
using Application.Constants.Shared;
using Domain.Events;
using MediatR;

namespace Application.Devices;

/// <summary>
/// Shows the backend's state on the USB lamp: green when ready, yellow flashing while a broadcast
/// changes state, red while it is live, yellow while it is paused, red flashing when the internet
/// is lost, and off when the backend stops.
/// </summary>
public class UsbLampEventHandlers :
    INotificationHandler<ApplicationStartedEvent>,
    INotificationHandler<ApplicationStoppingEvent>,
    INotificationHandler<BroadcastStartingEvent>,
    INotificationHandler<BroadcastStartedEvent>,
    INotificationHandler<BroadcastPausingEvent>,
    INotificationHandler<BroadcastPausedEvent>,
    INotificationHandler<BroadcastResumingEvent>,
    INotificationHandler<BroadcastResumedEvent>,
    INotificationHandler<BroadcastStoppingEvent>,
    INotificationHandler<BroadcastStoppedEvent>,
    INotificationHandler<InternetAccessLostEvent>
{
    private readonly IUsbLampService usbLampService;

    public UsbLampEventHandlers(IUsbLampService usbLampService)
    {
        this.usbLampService = usbLampService;
    }

    public Task Handle(ApplicationStartedEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Green);

    public Task Handle(ApplicationStoppingEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOff();

    public Task Handle(BroadcastStartingEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Yellow, flash: true);

    /// <summary>
    /// Started and resumed both give steady red, so a live broadcast looks the same whether or not
    /// it was paused.
    /// </summary>
    public Task Handle(BroadcastStartedEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Red);

    public Task Handle(BroadcastPausingEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Yellow, flash: true);

    public Task Handle(BroadcastPausedEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Yellow);

    public Task Handle(BroadcastResumingEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Yellow, flash: true);

    public Task Handle(BroadcastResumedEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Red);

    public Task Handle(BroadcastStoppingEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Yellow, flash: true);

    /// <summary>
    /// Stopped returns to the same green as start-up, so ready and idle look alike.
    /// </summary>
    public Task Handle(BroadcastStoppedEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Green);

    /// <summary>
    /// This red flash stays until the next handled event changes the lamp; no handler here turns it
    /// back when access returns.
    /// </summary>
    public Task Handle(InternetAccessLostEvent notification, CancellationToken cancellationToken) => usbLampService.TurnOn(DelcomColors.Red, flash: true);
}
