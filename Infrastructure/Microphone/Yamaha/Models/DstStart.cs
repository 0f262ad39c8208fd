/*
 * Holds the start of daylight saving time with the same integer fields as DstEnd; TimeCfg exposes
 * both.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// DstStart object
///</summary>
public class DstStart
{
    public int Day { get; set; } = default!;

    public int Hour { get; set; } = default!;

    public int Minute { get; set; } = default!;

    public int Month { get; set; } = default!;

    public int Week { get; set; } = default!;
}
