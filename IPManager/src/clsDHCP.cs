using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IPManager
{
    /// <summary>
    /// BOOTP/DHCP server on UDP port 67. StartDHCPServer reads requests until Dispose and raises
    /// Announced for a DHCPDISCOVER, Request for a DHCPREQUEST and BootpRequest for a request
    /// without a DHCP message type, with the client's MAC as 12 upper-case hex digits. The handler
    /// fills dData and answers through SendDHCPMessage; a request it does not answer gets nothing.
    /// </summary>
    public class clsDHCP : IDisposable
    {
        public delegate void DHCPHandler(cDHCPStruct d_DHCP, string MacID);

        public event DHCPHandler Announced;
        public event DHCPHandler Request;
        public event DHCPHandler BootpRequest;

        private const int ServerPort = 67;
        private const int ClientPort = 68;
        private static readonly byte[] MagicCookie = { 99, 130, 83, 99 };

        private readonly UdpClient udp;
        /// <summary>
        /// The chosen adapter's address. The socket is bound to every address, as on Linux a socket
        /// bound to one address gets no broadcasts; the replies leave through this adapter.
        /// </summary>
        private readonly IPAddress adapterIP;
        private volatile bool disposed;
        private readonly ManualResetEvent stopped = new ManualResetEvent(true);

        public clsDHCP(string ip)
        {
            adapterIP = IPAddress.Parse(ip);
            udp = new UdpClient(new IPEndPoint(IPAddress.Any, ServerPort));
            udp.EnableBroadcast = true;
        }

        /// <summary>
        /// Runs on its own thread until Dispose. The handlers run on this thread, one request
        /// after another.
        /// </summary>
        public void StartDHCPServer()
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            stopped.Reset();
            try
            {
                while (!disposed)
                {
                    if (udp.Client.Poll(200000, SelectMode.SelectRead))
                    {
                        Dispatch(udp.Receive(ref remote));
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException) when (disposed)
            {
            }
            finally
            {
                stopped.Set();
            }
        }

        /// <summary>
        /// Sends the reply to the request in d_DHCP: its address is dData.IPAddr, and the subnet
        /// mask, router, DNS servers and domain name go in as options (an address of 0.0.0.0 or
        /// an empty name is left out). OFFER and ACK also carry the message type, the server
        /// identifier (dData.MyIP) and the lease time. The client has no address yet, so the reply
        /// is broadcast to port 68 on the adapter's subnet (adapter address and dData.SubnetMask).
        /// </summary>
        public void SendDHCPMessage(DHCPMsgType msgType, cDHCPStruct d_DHCP)
        {
            byte[] request = d_DHCP.dPacket;
            cDHCPStruct.DHCPData data = d_DHCP.dData;
            List<byte> reply = new List<byte>();
            reply.Add(2);                                           // op: BOOTREPLY
            reply.AddRange(request.Skip(1).Take(2));                // hardware type and length
            reply.Add(0);                                           // hops
            reply.AddRange(request.Skip(4).Take(4));                // transaction id
            reply.AddRange(new byte[2]);                            // seconds
            reply.AddRange(request.Skip(10).Take(6));               // flags, client address
            reply.AddRange(IPAddress.Parse(data.IPAddr).GetAddressBytes());
            reply.AddRange(IPAddress.Parse(data.MyIP).GetAddressBytes());
            reply.AddRange(request.Skip(24).Take(20));              // relay address, client hardware address
            reply.AddRange(new byte[64 + 128]);                     // server host name, boot file name
            reply.AddRange(MagicCookie);
            if (msgType != DHCPMsgType.BOOTPREPLY)
            {
                AddOption(reply, 53, new byte[] { (byte)msgType });
                AddOption(reply, 54, Addresses(data.MyIP));
                AddOption(reply, 51, BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)data.LeaseTime)));
            }
            AddOption(reply, 1, Addresses(data.SubnetMask));
            AddOption(reply, 3, Addresses(data.Router));
            AddOption(reply, 6, Addresses(data.PrimaryDNS, data.SecondDNS));
            AddOption(reply, 15, Encoding.ASCII.GetBytes(data.DomainName ?? ""));
            reply.Add(255);
            while (reply.Count < 300)
            {
                reply.Add(0);                                       // the BOOTP minimum size
            }
            // The subnet's broadcast leaves through the adapter; 255.255.255.255 would follow the
            // default route.
            byte[] mask = IPAddress.Parse(data.SubnetMask).GetAddressBytes();
            IPAddress broadcast = new IPAddress(adapterIP.GetAddressBytes().Select((b, i) => (byte)(b | ~mask[i])).ToArray());
            udp.Send(reply.ToArray(), reply.Count, new IPEndPoint(broadcast, ClientPort));
        }

        /// <summary>
        /// Closes the socket and waits up to a second for StartDHCPServer to return, so that the
        /// thread has ended before the form aborts it (Mono fails to abort a thread that ran the
        /// form's handlers).
        /// </summary>
        public void Dispose()
        {
            disposed = true;
            udp.Close();
            stopped.WaitOne(1000);
        }

        private void Dispatch(byte[] packet)
        {
            // A BOOTREQUEST has op 1 and a fixed part of 236 bytes; the MAC is the first hlen bytes of chaddr.
            if (packet.Length < 236 || packet[0] != 1 || packet[2] == 0 || packet[2] > 16)
            {
                return;
            }
            string mac = BitConverter.ToString(packet, 28, packet[2]).Replace("-", "");
            cDHCPStruct d_DHCP = new cDHCPStruct(packet);
            switch (MessageType(packet))
            {
                case null:
                    BootpRequest?.Invoke(d_DHCP, mac);
                    break;
                case DHCPMsgType.DHCPDISCOVER:
                    Announced?.Invoke(d_DHCP, mac);
                    break;
                case DHCPMsgType.DHCPREQUEST:
                    Request?.Invoke(d_DHCP, mac);
                    break;
            }
        }

        /// <summary>
        /// The value of option 53, or null for a BOOTP request (no magic cookie, or no option 53).
        /// </summary>
        private static DHCPMsgType? MessageType(byte[] packet)
        {
            if (packet.Length < 240 || !packet.Skip(236).Take(4).SequenceEqual(MagicCookie))
            {
                return null;
            }
            int i = 240;
            while (i + 2 < packet.Length && packet[i] != 255)
            {
                if (packet[i] == 53)
                {
                    return (DHCPMsgType)packet[i + 2];
                }
                i += packet[i] == 0 ? 1 : 2 + packet[i + 1];
            }
            return null;
        }

        private static byte[] Addresses(params string[] ips)
        {
            return ips.Select(ip => IPAddress.Parse(ip)).Where(ip => !ip.Equals(IPAddress.Any))
                .SelectMany(ip => ip.GetAddressBytes()).ToArray();
        }

        private static void AddOption(List<byte> reply, byte code, byte[] value)
        {
            if (value.Length > 0)
            {
                reply.Add(code);
                reply.Add((byte)value.Length);
                reply.AddRange(value);
            }
        }
    }
}
