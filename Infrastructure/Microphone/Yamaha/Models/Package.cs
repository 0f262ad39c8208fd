namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Package object
///</summary>
public class Package
{
    ///<summary>
    /// Bugfix number
    ///</summary>
    public int BugFix { get; set; } = default!;

    ///<summary>
    /// Device-specific image build number
    ///</summary>
    public int BuildNumber { get; set; } = default!;

    ///<summary>
    /// Development stage
    ///</summary>
    public string DevStage { get; set; } = default!;

    ///<summary>
    /// Image type
    ///</summary>
    public string ImageType { get; set; } = default!;

    ///<summary>
    /// Major number
    ///</summary>
    public int Major { get; set; } = default!;

    ///<summary>
    /// Minor number
    ///</summary>
    public int Minor { get; set; } = default!;

    ///<summary>
    /// Firmware and software package version
    ///</summary>
    public string Version { get; set; } = default!;
}
