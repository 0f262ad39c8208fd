/*
 * Bookmark start payload: broadcast id, bookmark id and an internal flag.
 */
namespace Domain.Entities.Notifications
{
    public class OvpBookmarkStarted
    {
        public int BroadcastId { get; set; }

        public int BookmarkId { get; set; }

        public bool IsInternal { get; set; }
    }
}
