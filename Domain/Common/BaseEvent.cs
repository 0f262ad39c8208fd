/*
 * Abstract base that makes each derived domain event a MediatR notification.
 */
using MediatR;

namespace Domain.Common
{
    public abstract class BaseEvent : INotification
    {
    }
}
