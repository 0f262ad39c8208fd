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
        /// Completes when the Connected event fires. A failed attempt, which the socket reports
        /// through Disconnected, a missing socket and an exception thrown while starting the
        /// connection are thrown to the caller.
        /// </summary>
        public async Task ConnectAsync(string url, string password)
        {
            // This task is completed by the Connected or the Disconnected handler, so awaiting it
            // waits for the socket's answer.
            var tcs = new TaskCompletionSource<bool>();


            if (obs != null)

            {

                // Registrera en händelsehanterare som slutför uppgiften när anslutningen görs

                EventHandler connected = null;
                EventHandler<ObsDisconnectionInfo> failed = null;

                // Each handler unsubscribes both, so the task is completed at most once.
                connected = (sender, e) =>

                {

                    if (obs != null)

                    {

                        obs.Connected -= connected; // Ta bort händelsehanteraren innan det signaleras att anslutningen är klar
                        obs.Disconnected -= failed;

                        tcs.TrySetResult(true); // Signalera att uppgiften är klar

                    }

                };

                failed = (sender, e) =>
                {
                    obs.Connected -= connected;
                    obs.Disconnected -= failed;
                    tcs.TrySetException(new InvalidOperationException("Connecting to OBS failed: " + e.DisconnectReason));
                };

                // The handler is subscribed before connecting so that a Connected event raised
                // quickly is not missed.
                obs.Connected += connected;
                obs.Disconnected += failed;

            }
            else
            {
                tcs.SetException(new ArgumentNullException(nameof(obs)));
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

                tcs.TrySetException(ex);



                // Kasta vidare felet

                throw;

            }
        }
    }
}
