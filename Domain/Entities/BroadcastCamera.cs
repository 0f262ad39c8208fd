using System.Linq;
using Domain.Common;

namespace Domain.Entities
{
    public class BroadcastCamera : BaseEntity
    {

        /// <summary>
        /// label of the camera
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// full path of the OBS recording file associated to this camera
        /// </summary>
        public string? OBSFilename { get; set; }

        /// <summary>
        /// OBS Studio application network port
        /// </summary>
        public int OBSPort { get; set; }

        /// <summary>
        /// Wowza publish point
        /// </summary>
        public string? Pubpoint { get; set; }

        /// <summary>
        /// active state of the camera
        /// </summary>
        public bool Active { get; set; } = true;

        /// <summary>
        /// sectionid that this camera is associated with
        /// </summary>
        public int SectionId { get; set; }

        /// <summary>
        /// wowza application of the camera
        /// </summary>
        public string? WowzaApplication { get; set; }

        /// <summary>
        /// name of the scene onto which this specific camera is placed
        /// </summary>
        public string? SceneName { get; set; }

        /// <summary>
        /// enable debugging of the OBS plugin
        /// </summary>
        public bool OBSWebsocketDebugEnabled { get; set; }

        /// <summary>
        /// enable alerts to show up within OBS whenever there is a notice from the OBS Responder
        /// </summary>
        public bool OBSWebsocketAlertsEnabled { get; set; }

        /// <summary>
        /// enable authentication for the OBS websocket
        /// </summary>
        public bool OBSWebsocketAuthRequired { get; set; }

        /// <summary>
        /// enable the built in OBS plugin websocket server
        /// </summary>
        public  bool OBSWebsocketServerEnabled { get; set; } = true;

        /// <summary>
        /// directory that OBS will record to
        /// </summary>
        public string? OBSRecordingFolder { get; set; } = "";

        /// <summary>
        /// container format of OBS for this camera
        /// </summary>
        public string OBSRecordingFormat { get; set; } = "mkv";

        /// <summary>
        /// tell OBS to record when the stream starts
        /// </summary>
        public bool OBSRecordWhenStreaming { get; set; } = true;

        /// <summary>
        /// keep OBS from stopping the recording process when stopping streaming, allows for streaming to end while recording continues
        /// </summary>
        public bool OBSKeepRecordingWhenStreamStops { get; set; } = true;

        /// <summary>
        /// Encoder defaults for a new camera: 25 fps, 2 keyframes per second, 1500 bitrate,
        /// constant rate control.
        /// </summary>
        public int OBSFramesPerSecond { get; set; } = 25;

        public int OBSKeyFramesPerSecond { get; set; } = 2;

        public int OBSBitrate { get; set; } = 1500;

        public string OBSRateControl { get; set; } = "CBR";

    }
}
