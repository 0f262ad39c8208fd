namespace Application.Common.Models;

/// <summary>
/// The "NDIApi" settings section: discovery of NDI cameras.
/// </summary>
public class NDIApi
{
    public bool Enabled { get; set; }

    public int ScanLengthInMinutes { get; set; }

    public int ScanIntervalMinutes { get; set; }
}
