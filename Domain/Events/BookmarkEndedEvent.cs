/*
 * Notification wrapping a bookmark-end payload, exposed read-only from the constructor argument.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class BookmarkEndedEvent(OvpBookmarkEnded bookmarkEnded) : BaseEvent
    {
        public OvpBookmarkEnded BookmarkEnded { get; } = bookmarkEnded;
    }
}
