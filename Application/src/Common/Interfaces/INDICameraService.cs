using Application.Common.Models;

namespace Application.Common.Interfaces;

/// <summary>
/// Finds NDI cameras on the network and moves them.
/// </summary>
public interface INDICameraService
{
    Task StartNetworkScanner(CancellationToken cancellationToken);

    Task StopNetworkScanner(CancellationToken cancellationToken);

    Task SwitchToNDIPreset(NDIPresetCommand presetCommand);

    Task SendPTZCommand(NDIPTZCommand ptzCommand);
}
