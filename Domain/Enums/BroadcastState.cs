using System.Linq;

namespace Domain.Enums
{
    /// <summary>
    /// The numeric values follow declaration order, with Idle as 0. Adding a member anywhere but
    /// the end shifts stored values.
    /// </summary>
    public enum BroadcastState
    {
        Idle = 0,           //no errors idling
        Stopping,           //stopping the broadcast
        Starting,           //starting the broadcast
        ChangingScene,      //transitioning to a new scene
        Broadcasting,       //stream is started
        Paused,             //stream is started but is paused
        Error,              //something broke
        NotAvailable,        //this seat is not available (no connection to the sdi feed)
        Resuming,           //resuming a broadcast from pause
        Pausing,            //pausing a broadcast
        Loading             //loading the seat for a broadcast
    }
}
