// Stand-in for the Unity engine's Network.player (this machine's address; plain replacement; see README).
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public NetworkPlayer(string ipAddress)
        {
            this.ipAddress = ipAddress;
        }

        public string ipAddress { get; private set; }
    }

    public static class Network
    {
        // Looked up once, so it stays the same for the whole run.
        private static readonly string address = FindAddress();

        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(address); }
        }

        // The first IPv4 address of an interface that is up and not loopback, else 127.0.0.1.
        private static string FindAddress()
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (info.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(info.Address))
                            return info.Address.ToString();
                    }
                }
            }
            catch (NetworkInformationException)
            {
            }
            return "127.0.0.1";
        }
    }
}
