using OBSWebsocketDotNet;
using System;
using System.Threading.Tasks;

namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// Waits for the remote-control socket to report a confirmed connection, not just for the
    /// connect call to return.
    /// </summary>
    public class ObsConnector
    {
        private readonly OBSWebsocket obs;

        public ObsConnector(OBSWebsocket obs)
        {
            this.obs = obs;
        }

        /// <summary>
        /// Completes only when the Connected event fires. An exception thrown while starting the
        /// connection is rethrown to the caller.
        /// </summary>
        public async Task ConnectAsync(string url, string password)
        {
            // This task is completed only by the Connected handler, so awaiting it waits for the
            // socket's confirmation.
            var tcs = new TaskCompletionSource<bool>();


            if (obs != null)

            {

                // Registrera en händelsehanterare som slutför uppgiften när anslutningen görs

                EventHandler handler = null;

                // The handler unsubscribes itself, so it completes the task at most once.
                // SetResult would throw on a second completion.
                handler = (sender, e) =>

                {

                    if (obs != null)

                    {

                        obs.Connected -= handler; // Ta bort händelsehanteraren innan det signaleras att anslutningen är klar

                        tcs.SetResult(true); // Signalera att uppgiften är klar

                    }

                };

                // The handler is subscribed before connecting so that a Connected event raised
                // quickly is not missed.
                obs.Connected += handler;

            }



            // The connect call is not awaited. Completion is observed through the handler instead.
            try

            {

                // Anslut till OBS WebSocket server med angiven URL och lösenord

                obs?.ConnectAsync(url, password);



                // Vänta på att uppgiften ska slutföras (tills anslutningen är klar)

                await tcs.Task;

            }

            catch (Exception ex)

            {

                // Sätt uppgiftens resultat till felet som uppstått

                tcs.SetException(ex);



                // Kasta vidare felet

                throw;

            }
        }
    }
}
