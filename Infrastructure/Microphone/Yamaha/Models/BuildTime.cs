/*
 * Holds a firmware build timestamp as separate integer fields; FwInfo carries it next to its
 * string BuildDateTime, and any field never set stays 0.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// BuildTime object
///</summary>
public class BuildTime
{
    public int Day { get; set; } = default!;

    public int Hour { get; set; } = default!;

    public int Minute { get; set; } = default!;

    public int Month { get; set; } = default!;

    public int Second { get; set; } = default!;

    public int Year { get; set; } = default!;
}
