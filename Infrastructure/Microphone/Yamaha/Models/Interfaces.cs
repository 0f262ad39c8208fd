namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// Interfaces object
///</summary>
public class Interfaces
{
    /// <summary>
    /// Settings of the first wired network interface.
    /// </summary>
    public Eth0 Eth0 { get; set; } = default!;
}
