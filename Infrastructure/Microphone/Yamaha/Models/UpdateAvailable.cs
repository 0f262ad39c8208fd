/*
 * Describes a firmware update awaiting download or install, shared by DeployCfg and FwuCfg; Time
 * and Version stay unparsed strings.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// UpdateAvailable object
///</summary>
public class UpdateAvailable
{
    public bool AwaitingDownload { get; set; } = default!;

    public bool AwaitingInstall { get; set; } = default!;

    public string File { get; set; } = default!;

    public string Time { get; set; } = default!;

    public string Version { get; set; } = default!;
}
