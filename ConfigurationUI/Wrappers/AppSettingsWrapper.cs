/*
 * Groups the connection, communication API, NDI API and publisher option models into one settings
 * shape.
 */
using Application.Common.Models;

namespace ConfigurationUI.Wrappers
{
    public class AppSettingsWrapper
    {
        public ConnectionOptions ConnectionOptions { get; set; }
        public CommunicationApi CommunicationApi { get; set; }
        public NDIApi NdiApi { get; set; }
        public PublisherOptions PublisherOptions { get; set; }
    }
}
