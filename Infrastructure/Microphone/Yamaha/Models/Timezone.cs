namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Timezone object
///</summary>
public class Timezone
{
    ///<summary>
    /// MST
    ///</summary>
    public string Abbreviation { get; set; } = default!;

    /// <summary>
    /// Numeric identifier of the time zone; Tz holds the value to set.
    /// </summary>
    public int Id { get; set; } = default!;

    ///<summary>
    /// Readable format
    ///</summary>
    public string Name { get; set; } = default!;

    ///<summary>
    /// Value to set
    ///</summary>
    public string Tz { get; set; } = default!;

    ///<summary>
    /// Timezone in UTC format
    ///</summary>
    public string Utc { get; set; } = default!;
}
