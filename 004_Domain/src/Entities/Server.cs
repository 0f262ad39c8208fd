namespace Domain.Entities
{
    /// <summary>
    /// A streaming server of the customer, as the OVP backend lists it.
    /// </summary>
    public class Server
    {
    }
}
