/*
 * Carries a stream's name, pubpoint and three ids, each id starting at -1 until set.
 */
using Application.Contracts;
using Newtonsoft.Json;
using OBSWebsocketDotNet;

namespace Infrastructure.ObsController.Models
{
    public class ObsStreamBase 
    {
        public string Name { get; set; }
        public string Pubpoint { get; set; }
        /// <summary>
        /// Starting at -1 keeps an unassigned id apart from a real zero.
        /// </summary>
        public int BroadcastId { get; set; } = -1;
        public int CategoryId { get; set; } = -1;
        public int CameraId { get; set; } = -1;
    }
}
