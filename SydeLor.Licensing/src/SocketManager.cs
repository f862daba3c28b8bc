using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Util;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// Sends and receives small UDP packets between the instances of the product. Each listener gets a
    /// socket on the first free port of the given ports; Send goes to every port of MULTICAST_PORTS at
    /// MULTICAST_ADDRESS. The address and ports come from the settings SYDELOR_LICENSE_ADDRESS and
    /// SYDELOR_LICENSE_PORTS (environment), so that a run can point them at this machine.
    /// </summary>
    public sealed class SocketManager
    {
        public static readonly IPAddress MULTICAST_ADDRESS =
            IPAddress.Parse(Setting("SYDELOR_LICENSE_ADDRESS", "239.255.77.77"));

        public static readonly int[] MULTICAST_PORTS =
            Setting("SYDELOR_LICENSE_PORTS", "47701,47702,47703,47704").Split(',').Select(p => int.Parse(p.Trim())).ToArray();

        private static readonly SocketManager instance = new SocketManager();
        private readonly Dictionary<IPortListener, UdpClient> clients = new Dictionary<IPortListener, UdpClient>();

        private SocketManager()
        {
        }

        [NotNull]
        public static SocketManager Instance
        {
            get { return instance; }
        }

        private static string Setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Listens for the listener on the first free port of ports until it is removed or stops wanting packets.
        /// </summary>
        public void AddPortListener([NotNull] IPortListener listener, [NotNull] IPAddress address, [NotNull] int[] ports)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            foreach (int port in ports)
            {
                UdpClient client = null;
                try
                {
                    // one port a listener: no address reuse, so a taken port is skipped
                    client = new UdpClient(AddressFamily.InterNetwork);
                    client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                    client.Client.Bind(new IPEndPoint(IPAddress.Any, port));
                    if (IsMulticast(address))
                        client.JoinMulticastGroup(address);
                }
                catch (SocketException)
                {
                    if (client != null) client.Close();
                    continue;
                }
                lock (clients)
                    clients[listener] = client;
                var thread = new Thread(() => Listen(listener, client)) { IsBackground = true, Name = "SocketManager " + port };
                thread.Start();
                return;
            }
            throw new InvalidOperationException("No free port among " + string.Join(",", ports));
        }

        public void RemovePortListener([CanBeNull] IPortListener listener)
        {
            if (listener == null) return;
            UdpClient client;
            lock (clients)
            {
                if (!clients.TryGetValue(listener, out client)) return;
                clients.Remove(listener);
            }
            client.Close();
        }

        /// <summary>
        /// Sends data to every port of MULTICAST_PORTS at MULTICAST_ADDRESS.
        /// </summary>
        public void Send([NotNull] byte[] data)
        {
            foreach (int port in MULTICAST_PORTS)
                Send(new IPEndPoint(MULTICAST_ADDRESS, port), data);
        }

        public void Send([NotNull] IPEndPoint to, [NotNull] byte[] data)
        {
            UdpClient client;
            lock (clients)
                client = clients.Values.FirstOrDefault();
            try
            {
                if (client != null)
                    client.Send(data, data.Length, to);
                else
                    using (var sender = new UdpClient())
                        sender.Send(data, data.Length, to);
            }
            catch (SocketException e)
            {
                Logger.LogExceptionSilently(e);
            }
        }

        /// <summary>
        /// True when the packet came from one of this process's sockets.
        /// </summary>
        public static bool IsFromUs([NotNull] IPEndPoint from)
        {
            lock (instance.clients)
                if (!instance.clients.Values.Any(c => ((IPEndPoint) c.Client.LocalEndPoint).Port == from.Port))
                    return false;
            return IPAddress.IsLoopback(from.Address) ||
                Dns.GetHostAddresses(Dns.GetHostName()).Contains(from.Address);
        }

        private static bool IsMulticast(IPAddress address)
        {
            byte first = address.GetAddressBytes()[0];
            return address.AddressFamily == AddressFamily.InterNetwork && first >= 224 && first <= 239;
        }

        private void Listen(IPortListener listener, UdpClient client)
        {
            while (listener.ContinueListening)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    // a port we sent to had no listener (an ICMP error), or the socket was closed
                    lock (clients)
                        if (clients.ContainsValue(client)) continue;
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Logger.LogMessage("licence check: {0} bytes from {1}{2}", data.Length, from, IsFromUs(from) ? " (our own)" : string.Empty);
                try
                {
                    listener.OnBytesReceived(from, data);
                }
                catch (Exception e)
                {
                    Logger.LogExceptionSilently(e);
                }
            }
            RemovePortListener(listener);
        }
    }
}
