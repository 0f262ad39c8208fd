/*
 * Holds the end of daylight saving time as month, week, day, hour and minute integers, paired in
 * TimeCfg with DstStart.
 */
namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// DstEnd object
///</summary>
public class DstEnd
{
    public int Day { get; set; } = default!;

    public int Hour { get; set; } = default!;

    public int Minute { get; set; } = default!;

    public int Month { get; set; } = default!;

    public int Week { get; set; } = default!;
}
