/*
 * Holds the Dante audio settings exposed as Root.DanteCfg. Addresses and versions are plain
 * strings, so no format is checked here, and NumChannels is the only numeric field.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// DanteCfg object
///</summary>
public class DanteCfg
{
    public string FwVersion { get; set; } = default!;

    public string IpAddress { get; set; } = default!;

    public string MacAddress { get; set; } = default!;

    public string ManufactFwVersion { get; set; } = default!;

    public string ManufactVersion { get; set; } = default!;

    /// <summary>
    /// Stays 0 when never assigned, because default! on an int gives zero.
    /// </summary>
    public int NumChannels { get; set; } = default!;

    public string ProductVersion { get; set; } = default!;

    public string SubnetMask { get; set; } = default!;

    public string Version { get; set; } = default!;
}
