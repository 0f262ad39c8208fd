using Application.Constants.Shared;

namespace Application.Common.Interfaces;

/// <summary>
/// The USB status lamp.
/// </summary>
public interface IUsbLampService
{
    Task TurnOn(DelcomColors color, bool flash = false);

    Task TurnOff();
}
