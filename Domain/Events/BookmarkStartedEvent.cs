/*
 * Notification wrapping a bookmark-start payload, fixed at construction through a read-only
 * property.
 */
using Domain.Common;
using Domain.Entities.Notifications;

namespace Domain.Events
{
    public class BookmarkStartedEvent(OvpBookmarkStarted bookmarkStarted) : BaseEvent
    {
        public OvpBookmarkStarted BookmarkStarted { get; } = bookmarkStarted;
    }
}
