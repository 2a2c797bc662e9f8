using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace IPManager.Tests
{
    /// <summary>What a device sends and reads: BOOTP/DHCP requests and the replies' fields.</summary>
    internal static class Dhcp
    {
        /// <summary>A request from mac; type is the DHCP message type (1 DISCOVER, 3 REQUEST), 0 for BOOTP.</summary>
        public static void Send(UdpClient client, byte type, string mac)
        {
            byte[] packet = new byte[300];
            packet[0] = 1;
            packet[1] = 1;
            packet[2] = 6;
            BitConverter.GetBytes(0x12345678).CopyTo(packet, 4);
            packet[10] = 0x80;
            for (int i = 0; i < 6; i++)
            {
                packet[28 + i] = Convert.ToByte(mac.Substring(2 * i, 2), 16);
            }
            if (type != 0)
            {
                new byte[] { 99, 130, 83, 99, 53, 1, type, 255 }.CopyTo(packet, 236);
            }
            client.Send(packet, packet.Length, new IPEndPoint(IPAddress.Parse(TestLink.Broadcast), 67));
        }

        /// <summary>The next reply while the form runs, or null when none comes in time.</summary>
        public static byte[] Receive(UdpClient client, int milliseconds = 5000)
        {
            if (!FormDriver.Pump(() => client.Available > 0, milliseconds))
            {
                return null;
            }
            IPEndPoint remote = null;
            return client.Receive(ref remote);
        }

        public static string YourAddress(byte[] reply)
        {
            return new IPAddress(reply.Skip(16).Take(4).ToArray()).ToString();
        }

        /// <summary>Options by code; addresses as dotted text, the domain name as text, others in hex.</summary>
        public static Dictionary<int, string> Options(byte[] reply)
        {
            Dictionary<int, string> options = new Dictionary<int, string>();
            for (int i = 240; reply[i] != 255; i += 2 + reply[i + 1])
            {
                byte[] value = reply.Skip(i + 2).Take(reply[i + 1]).ToArray();
                switch (reply[i])
                {
                    case 1: case 3: case 6: case 54:
                        options[reply[i]] = string.Join(",", Enumerable.Range(0, value.Length / 4).Select(k => new IPAddress(value.Skip(4 * k).Take(4).ToArray()).ToString()));
                        break;
                    case 15:
                        options[reply[i]] = System.Text.Encoding.ASCII.GetString(value);
                        break;
                    default:
                        options[reply[i]] = BitConverter.ToString(value);
                        break;
                }
            }
            return options;
        }
    }
}
