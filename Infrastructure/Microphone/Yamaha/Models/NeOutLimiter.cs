namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// NeOutLimiter object
///</summary>
public class NeOutLimiter
{
    ///<summary>
    /// Limiter attack
    ///</summary>
    public int Attack { get; set; } = default!;

    ///<summary>
    /// Limiter gain
    ///</summary>
    public int Gain { get; set; } = default!;

    ///<summary>
    /// Limiter active
    ///</summary>
    public int On { get; set; } = default!;

    ///<summary>
    /// Limiter release
    ///</summary>
    public int Release { get; set; } = default!;

    ///<summary>
    /// Limiter threshold
    ///</summary>
    public int Threshold { get; set; } = default!;
}
