namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// TimeCfg object
///</summary>
public class TimeCfg
{
    ///<summary>
    /// Date format (0 = YYYY/MM/DD, 1 = DD/MM/YYYY)
    ///</summary>
    public int DateFormat { get; set; } = default!;

    ///<summary>
    /// DST active
    ///</summary>
    public bool DstActive { get; set; } = default!;

    ///<summary>
    /// DST automatic
    ///</summary>
    public bool DstAutomatic { get; set; } = default!;

    ///<summary>
    /// DST Ending
    ///</summary>
    public DstEnd DstEnd { get; set; } = default!;

    ///<summary>
    /// DST Starting
    ///</summary>
    public DstStart DstStart { get; set; } = default!;

    ///<summary>
    /// Local time
    ///</summary>
    public string LocalTime { get; set; } = default!;

    /// <summary>
    /// Up to four NTP servers, used only when Ntp.Enabled is true.
    /// </summary>
    public Ntp Ntp { get; set; } = default!;

    ///<summary>
    /// Timestamp
    ///</summary>
    public long Time { get; set; } = default!;

    ///<summary>
    /// Time format (true = 24hr, false = 12hr)
    ///</summary>
    public bool TimeFormat24Hour { get; set; } = default!;

    /// <summary>
    /// Selected time zone; UtcOffset and DST settings depend on it.
    /// </summary>
    public Timezone Timezone { get; set; } = default!;

    ///<summary>
    /// +00:00
    ///</summary>
    public string UtcOffset { get; set; } = default!;
}
