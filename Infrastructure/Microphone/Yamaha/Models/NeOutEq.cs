namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// NeOutEq object
///</summary>
public class NeOutEq
{
    ///<summary>
    /// Per band bypass status
    ///</summary>
    public List<int> Bypass { get; set; } = default!;

    ///<summary>
    /// Per band frequency (Hz)
    ///</summary>
    public List<int> Frequency { get; set; } = default!;

    ///<summary>
    /// Per band gain (-20 to 20 dB)
    ///</summary>
    public List<int> Gain { get; set; } = default!;

    /// <summary>
    /// Turns the whole equalizer on or off; the per-band lists keep their values either way. Each
    /// list is indexed by band, so entry i of Bypass, Frequency, Gain, Q and Type describe the same
    /// band.
    /// </summary>
    public int On { get; set; } = default!;

    ///<summary>
    /// Per band Q scale
    ///</summary>
    public List<int> Q { get; set; } = default!;

    ///<summary>
    /// Per band type (lpf, hpf, shelf, parametric)
    ///</summary>
    public List<int> Type { get; set; } = default!;
}
