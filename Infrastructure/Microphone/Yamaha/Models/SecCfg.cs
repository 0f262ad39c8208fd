namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// SecCfg object
///</summary>
public class SecCfg
{
    ///<summary>
    /// MQTT over port 14720 enabled
    ///</summary>
    public bool MqttEnabled { get; set; } = default!;

    /// <summary>
    /// Device password, held in plain text in this model.
    /// </summary>
    public string Password { get; set; } = default!;

    ///<summary>
    /// SCP over SSH enabled
    ///</summary>
    public bool ScpEnabled { get; set; } = default!;

    /// <summary>
    /// SSH access enabled; ScpEnabled relies on SSH.
    /// </summary>
    public bool SshEnabled { get; set; } = default!;
}
