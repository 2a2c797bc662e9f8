using System;
using System.Net.Sockets;

namespace EIPBuilder
{
    public class TcpClientConnctor
    {
        private System.Net.Sockets.TcpClient tcpClient = null;
        private NetworkStream stream = null;

        /// <summary>
        /// Connects synchronously in the constructor and throws if the host cannot be reached.
        /// </summary>
        public void Open(string ip, int port)
        {
            tcpClient = new System.Net.Sockets.TcpClient(ip, port);            
        }

        /// <summary>
        /// The stream is taken on the first Send. CheckBuffer and Recv need a Send before them.
        /// </summary>
        public void Send(byte[] sendBuf, int sendlen)
        {
            stream = tcpClient.GetStream();
            stream.Write(sendBuf, 0, sendlen);
            stream.Flush();
        }

        public Boolean CheckBuffer()
        {
            return stream.DataAvailable;
        }

        /// <summary>
        /// Always returns all 1500 bytes, whatever the read count was. Unused bytes stay zero and
        /// the actual length is not reported.
        /// </summary>
        public byte[] Recv()
        {
            Byte[] readBuffer = new Byte[1500];
            stream.Read(readBuffer, 0, readBuffer.Length);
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
            tcpClient.ReceiveTimeout = ms;
        }
    }
}
