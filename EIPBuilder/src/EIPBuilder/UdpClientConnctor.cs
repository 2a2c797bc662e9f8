/*
 * Sends a datagram to a given address and port and reads replies on the same client. Each Send
 * creates a new UdpClient and replaces the field, so Recv and CheckBuffer use the socket from the
 * latest Send.
 */
using System.Net;
using System.Net.Sockets;
using System;

namespace EIPBuilder
{
    public class UdpClientConnctor
    {
        private System.Net.Sockets.UdpClient udpClient = null;
        public IPEndPoint ipep = null;

        public void Send(string IP, int Port, byte[] sendBuf, int sendlen)
        {
            ipep = new IPEndPoint(IPAddress.Parse(IP), Convert.ToInt32(Port));
            udpClient = new System.Net.Sockets.UdpClient();
            udpClient.Send(sendBuf, sendlen, ipep);
        }

        public int CheckBuffer()
        {
            return udpClient.Available;
        }

        public byte[] Recv()
        {
            // ipep is replaced with the address of the host that sent the datagram.
            return udpClient.Receive(ref ipep);
        }

        public void Close()
        {
            if (udpClient != null)
            {
                udpClient.Close();
            }
        }
    }
}
