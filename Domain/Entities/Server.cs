namespace Domain.Entities
{
    /// <summary>
    /// A streaming server of the customer, as the OVP backend lists it.
    /// </summary>
    public class Server
    {
        public int Id { get; set; }

        /// <summary>The name the customer's DefaultServerName refers to.</summary>
        public string? Name { get; set; }

        /// <summary>The RTMP address of the server, such as rtmp://host:1935.</summary>
        public string? Url { get; set; }
    }
}
