/*
 * Sends and receives raw bytes over one TCP connection and reports each packet, in either
 * direction, to subscribers of the static PacketChangeNotify event. Open creates the connection
 * and Send obtains the stream. CheckBuffer and Recv use that stream, so they need a prior Send.
 */
using System;
using System.Net.Sockets;

namespace EIPBuilder
{
    public class TcpClientConnctor
    {
        private System.Net.Sockets.TcpClient tcpClient = null;
        private NetworkStream stream = null;

        /// <summary>
        /// 每個送出或收到的封包 (封包監看視窗 DebugForm 訂閱)
        /// </summary>
        public static event Action<EIP.Packet> PacketChangeNotify;

        private void Notify(byte[] data, int length, bool isSend)
        {
            // Copied into a local so a subscriber leaving between the null check and the call
            // cannot cause a call on null.
            Action<EIP.Packet> notify = PacketChangeNotify;
            if (notify == null)
                return;
            EIP.Packet packet = new EIP.Packet();
            packet.DriverName = Utility.CommSetInfo.GetDriverName();
            packet.Time = DateTime.Now;
            string local = tcpClient.Client.LocalEndPoint.ToString();
            string remote = tcpClient.Client.RemoteEndPoint.ToString();
            // Addresses swap by direction: on send the local endpoint is the source, on receive
            // the remote one is.
            packet.SourceIP = isSend ? local : remote;
            packet.DestinationIP = isSend ? remote : local;
            // Only the bytes actually sent or read are copied, so subscribers never see the unused
            // tail of a buffer.
            packet.Data = new byte[length];
            Array.Copy(data, packet.Data, length);
            notify(packet);
        }

        public void Open(string ip, int port)
        {
            tcpClient = new System.Net.Sockets.TcpClient(ip, port);            
        }

        public void Send(byte[] sendBuf, int sendlen)
        {
            stream = tcpClient.GetStream();
            stream.Write(sendBuf, 0, sendlen);
            stream.Flush();
            Notify(sendBuf, sendlen, true);
        }

        public Boolean CheckBuffer()
        {
            return stream.DataAvailable;
        }

        public byte[] Recv()
        {
            Byte[] readBuffer = new Byte[1500];
            // The returned array is always 1500 bytes long; only the first length bytes come from
            // this read.
            int length = stream.Read(readBuffer, 0, readBuffer.Length);
            Notify(readBuffer, length, false);
            return readBuffer;
        }

        public void Close()
        {
            if (tcpClient != null)
            {
                tcpClient.Close();
            }
        }

        public bool IsConnected()
        {
            return (tcpClient != null && tcpClient.Connected);
        }

        public void SetRecvTimeout(int ms)
        {
            // Set on the socket, so the Read in Recv waits at most ms milliseconds before failing
            // with an exception.
            tcpClient.ReceiveTimeout = ms;
        }
    }
}
