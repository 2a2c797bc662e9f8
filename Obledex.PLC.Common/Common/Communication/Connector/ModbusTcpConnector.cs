/*
 * Carries Modbus frames over TCP for ModbusMaster, which calls Open when IsConnected is false and
 * then pairs Send with Receive, retrying on TimeoutException. Send and Receive share
 * transactionId: Send increments it before each request, and Receive returns only the answer
 * carrying that value. Read turns a timed-out stream read into TimeoutException so the retry loop
 * catches it, while a closed link gives IOException, which is not retried.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Modbus TCP: each frame goes out behind an MBAP header (transaction id, protocol 0, length).
    /// An answer whose transaction id is not the last request's is a late answer to an earlier
    /// try and is skipped.
    /// </summary>
    internal sealed class ModbusTcpConnector : ModbusMaster
    {
        private readonly string ipAddress;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;
        private ushort transactionId;

        internal ModbusTcpConnector(byte slaveId, string ipAddress, int port, int timeoutMs, int retryCount)
            : base(slaveId, timeoutMs, retryCount)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        public override void Open()
        {
            // Dropping any earlier client first means each open starts from a fresh socket.
            Close();
            client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(ipAddress, port).Wait(TimeoutMs))
                {
                    throw NoResponse();
                }
            }
            catch (AggregateException ex)
            {
                Close();
                // Wait wraps a connect failure in AggregateException; rethrowing the inner
                // exception hands callers the socket error itself.
                throw ex.InnerException;
            }
            catch
            {
                Close();
                throw;
            }
            stream = client.GetStream();
            stream.ReadTimeout = TimeoutMs;
            stream.WriteTimeout = TimeoutMs;
        }

        public override void Close()
        {
            stream = null;
            client?.Close();
            client = null;
        }

        public override bool IsConnected()
        {
            return client != null && client.Connected;
        }

        protected override void Send(byte[] frame)
        {
            // Incremented before writing, so the id Receive compares is this request's; as a
            // ushort it wraps from 65535 to 0.
            transactionId++;
            byte[] adu = new byte[6 + frame.Length];
            adu[0] = (byte)(transactionId >> 8);
            adu[1] = (byte)transactionId;
            // Bytes 2 and 3 stay zero as the protocol id; the length counts the whole frame
            // including its address byte, so a 6-byte frame gives 0x00 0x06 and a 12-byte ADU.
            adu[4] = (byte)(frame.Length >> 8);
            adu[5] = (byte)frame.Length;
            Buffer.BlockCopy(frame, 0, adu, 6, frame.Length);
            stream.Write(adu, 0, adu.Length);
        }

        protected override byte[] Receive()
        {
            while (true)
            {
                byte[] header = Read(stream, 6, TimeoutMs);
                // The body is read in full even when it is skipped, so the next header starts at
                // the right byte.
                byte[] frame = Read(stream, (header[4] << 8) | header[5], TimeoutMs);
                if (((header[0] << 8) | header[1]) == transactionId)
                {
                    return frame;
                }
            }
        }

        /// <summary>
        /// Reads count bytes; a read that times out gives TimeoutException, a closed link
        /// IOException. COMMGR reads its answers the same way.
        /// </summary>
        internal static byte[] Read(Stream stream, int count, int timeoutMs)
        {
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read;
                try
                {
                    read = stream.Read(buffer, offset, count - offset);
                }
                catch (IOException)
                {
                    // Every IOException from Read is reported as a timeout, so ModbusMaster
                    // retries it.
                    throw new TimeoutException(string.Format(Language.NoResponse, timeoutMs));
                }
                if (read == 0)
                {
                    // A zero-byte read means the peer closed the link.
                    throw new IOException(Language.ConnectionClosed);
                }
                offset += read;
            }
            return buffer;
        }
    }
}
