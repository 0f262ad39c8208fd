/*
 * Notification wrapping a pan, tilt and zoom command entity in a read-only property.
 */
using Domain.Common;
using Domain.Entities.NDI;

namespace Domain.Events
{
    public class NDIPTZCommandEvent(NDIPTZCommandEntity ptzCommand) : BaseEvent
    {
        public NDIPTZCommandEntity PTZCommand { get; } = ptzCommand;
    }
}
