namespace Infrastructure.Microphone.Yamaha.Models;

///<summary>
/// DeployCfg object
///</summary>
public class DeployCfg
{
    ///<summary>
    /// Hostname or IP address of deployment server #1
    ///</summary>
    public string DeploymentServer1 { get; set; } = default!;

    ///<summary>
    /// Hostname or IP address of deployment server #2
    ///</summary>
    public string DeploymentServer2 { get; set; } = default!;

    ///<summary>
    /// Allows Yamaha management servers to discover the device. Enable to detect YVC-1000. Disable to detect in Network Settings. Enable to detect Network Designer.
    ///</summary>
    public bool DiscoveryEnabled { get; set; } = default!;

    ///<summary>
    /// Enable for cloud deployment
    ///</summary>
    public bool Enabled { get; set; } = default!;

    ///<summary>
    /// Interval in seconds for provisioning checks (5 minutes to 24 hours)
    ///</summary>
    public int ProvisioningInterval { get; set; } = default!;

    /// <summary>
    /// Update availability reported through the deployment server, with the same shape as the one
    /// in FwuCfg.
    /// </summary>
    public UpdateAvailable UpdateAvailable { get; set; } = default!;
}
