// Stand-in for the Unity engine's Ping: a real ICMP echo to the address (plain replacement; see README).
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        // Unity's ping has no timeout; this one gives up after 5 s so a failure also ends.
        private const int TimeoutMs = 5000;

        private volatile bool done;
        private volatile int roundTrip = -1;

        // The echo is sent at once, off the main thread.
        public Ping(string address)
        {
            ip = address;
            Task.Run(() => Send(address));
        }

        private async Task Send(string address)
        {
            try
            {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    PingReply reply = await ping.SendPingAsync(address, TimeoutMs);
                    if (reply.Status == IPStatus.Success)
                        roundTrip = (int)reply.RoundtripTime;
                }
            }
            catch (Exception)
            {
            }
            done = true;
        }

        public string ip { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        // The round trip in milliseconds; -1 while pending and when the address did not answer.
        public int time
        {
            get { return roundTrip; }
        }
    }
}
