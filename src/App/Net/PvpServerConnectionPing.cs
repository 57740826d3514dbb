/*
 * Sends a Ping action every 1000 ms from a System.Timers.Timer while the connection reports it is
 * connected. It records each send time, so the Pinged reply can be turned into a round-trip delay.
 * The timer stops itself once the connection is down. Destroy releases the Pinged handler and
 * stops the timer.
 */
using PvpServer.Api;

namespace App.Net
{
    internal class PvpServerConnectionPing
    {
        private const long pingFrequency = 1000; // ms

        private long lastPingtimestamp;
        private readonly System.Timers.Timer timer;
        private readonly IPvpServerConnection connection;

        public PvpServerConnectionPing(IPvpServerConnection connection)
        {
            this.connection = connection;

            // SetHandler throws if a Pinged handler is already registered, so an earlier ping must
            // have been destroyed first.
            this.connection.SetHandler(PvpServerEvent.EventType.Pinged, OnPinged);

            timer = new System.Timers.Timer();
            timer.Interval = pingFrequency;
            timer.Elapsed += OnElapsed;
            timer.Start();
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, not on the Unity main thread.
        /// </summary>
        private void OnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (connection.IsConnected())
            {
                lastPingtimestamp = Ui.TimeUtils.UnixTimeNowMilliseconds();
                connection.Perform(new PvpServerAction(PvpServerAction.ActionType.Ping));
            }
            else
            {
                timer.Stop();
            }
        }

        private void OnPinged(PvpServerEvent e)
        {
            // Round trip in milliseconds, for example a ping sent at 1000 and answered at 1040
            // gives 40.
            long delay = Ui.TimeUtils.UnixTimeNowMilliseconds() - lastPingtimestamp;
        }

        public void Destroy()
        {
            connection.ClearHandler(PvpServerEvent.EventType.Pinged);
            timer.Stop();
        }
    }
}
