/*
 * Empty notification for application stop; its type alone carries the meaning.
 */
using Domain.Common;

namespace Domain.Events
{
    public class ApplicationStoppingEvent(): BaseEvent
    {

    }
}
