/*
 * Seat change subtype with no added members; its type marks a deactivation.
 */
using Domain.Common;

namespace Domain.Events
{
    public class SeatDeactivatedEvent : SeatChangedEvent
    {

    }
}
