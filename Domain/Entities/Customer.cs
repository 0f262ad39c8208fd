/*
 * Plain settings record for a customer. It holds server and application names, default Wowza
 * streaming credentials and RTMP URL, default broadcast image, CDN server, a DVR flag and a base
 * URL, and it has no methods.
 */
namespace Domain.Entities
{
    public class Customer
    {
        public int CustomerId { get; set; }

        public string? Header { get; set; }

        public string? DefaultServerName { get; set; }

        public string? Server { get; set; }

        public string? Application { get; set; }

        public string? DefaultWowzaStreamingUsername { get; set; }

        public string? DefaultWowzaStreamingPassword { get; set; }

        public string? DefaultBroadcastImage { get; set; }

        public string? DefaultCDNServer { get; set; }

        public bool Dvr { get; set; }

        public string? DefaultWowzaRTMPUrl { get; set; }

        public string? BaseUrl { get; set; }

        public string? Name { get; set; }

    }
}
