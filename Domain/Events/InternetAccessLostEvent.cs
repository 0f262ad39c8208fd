/*
 * Empty notification that implements INotification directly rather than deriving from BaseEvent.
 */
using Domain.Common;
using MediatR;

namespace Domain.Events
{
    public class InternetAccessLostEvent: INotification
    {

    }
}
