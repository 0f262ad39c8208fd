namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// FactoryCfg object
///</summary>
public class FactoryCfg
{
    ///<summary>
    /// Serial number
    ///</summary>
    public string Serial { get; set; } = default!;
}
