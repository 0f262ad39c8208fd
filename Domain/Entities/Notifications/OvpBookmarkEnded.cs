/*
 * Payload naming the broadcast and bookmark whose end is reported.
 */
namespace Domain.Entities.Notifications
{
    public class OvpBookmarkEnded
    {
        public int BroadcastId { get; set; }

        public int BookmarkId { get; set; }

    }
}
