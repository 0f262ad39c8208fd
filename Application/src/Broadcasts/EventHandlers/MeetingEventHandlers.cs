/*
 * Turns meeting and agenda item notifications into stream calls for the broadcast each one names.
 * A meeting start goes live and a meeting end pauses. An internal item's start pauses, and any
 * item's end resumes.
 */
using Application.Common.Interfaces;
using Domain.Events;
using MediatR;

namespace Application.Broadcasts.EventHandlers;

/// <summary>
/// Follows the meeting: live while it runs and outside internal agenda items, paused otherwise.
/// </summary>
public class MeetingEventHandlers :
    INotificationHandler<MeetingStartedEvent>,
    INotificationHandler<MeetingEndedEvent>,
    INotificationHandler<BookmarkStartedEvent>,
    INotificationHandler<BookmarkEndedEvent>
{
    private readonly IVideoStreamService videoStreamService;

    public MeetingEventHandlers(IVideoStreamService videoStreamService)
    {
        this.videoStreamService = videoStreamService;
    }

    /// <summary>
    /// Goes live through GoLiveStreamAsync rather than ResumeStreamAsync.
    /// </summary>
    public Task Handle(MeetingStartedEvent notification, CancellationToken cancellationToken) =>
        videoStreamService.GoLiveStreamAsync(notification.MeetingStarted.BroadcastId, cancellationToken);

    public Task Handle(MeetingEndedEvent notification, CancellationToken cancellationToken) =>
        videoStreamService.PauseStreamAsync(notification.MeetingEnded.BroadcastId, cancellationToken);

    /// <summary>Only an internal agenda item is kept from the viewers.</summary>
    public Task Handle(BookmarkStartedEvent notification, CancellationToken cancellationToken) =>
        notification.BookmarkStarted.IsInternal
            ? videoStreamService.PauseStreamAsync(notification.BookmarkStarted.BroadcastId, cancellationToken)
            : Task.CompletedTask;

    /// <summary>
    /// Every item end resumes the stream, whether or not that item's start paused it. An item end
    /// that arrives after the meeting has ended resumes the stream as well.
    /// </summary>
    public Task Handle(BookmarkEndedEvent notification, CancellationToken cancellationToken) =>
        videoStreamService.ResumeStreamAsync(notification.BookmarkEnded.BroadcastId, cancellationToken);
}
