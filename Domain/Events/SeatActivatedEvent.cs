/*
 * Seat change subtype with no added members; its type marks an activation.
 */
using Domain.Common;

namespace Domain.Events
{
    public class SeatActivatedEvent : SeatChangedEvent
    {

    }
}
