/*
 * Fixed string values naming the pause, speaker and live broadcast scenes.
 */
namespace Domain.Constants
{
   public static class  BroadcastStrings
    {
        public const string BroadcastPauseScene = "pause";

        public const string BroadcastSpeakerScene = "speaker";

        public const string BroadcastLiveScene = "live";

    }
}
