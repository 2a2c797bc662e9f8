using System;
using System.IO;
using System.Net.Sockets;
using EIPBuilder.Utility;

namespace EIPBuilder
{
    /// <summary>
    /// Client of the communication manager (COMMGR), the local service that passes a request to a
    /// device over the chosen driver and returns the device's answer. Over TCP to
    /// 127.0.0.1:CommSetInfo.GetCommgrPort().
    /// <para>Request: driver id (2 bytes), target IP (4), target port (2), data length (2), data.
    /// Answer: status (2; 0 is success, else the service's error code), data length (2), data. A
    /// length of 0 means the device did not answer. Numbers are big-endian.</para>
    /// </summary>
    public class COMMGRLib
    {
        private const int HeaderSize = 10;
        private const int AnswerHeaderSize = 4;
        private const int RecvTimeout = 5000;
        private int driverId;
        private uint hostIp;
        private int hostPort;
        private string lastError = "";

        /// <summary>
        /// The data of the last answer unpacked; null when the device did not answer.
        /// </summary>
        public byte[] Data { get; private set; }

        public void SetCOMMGRParams(int driverId, uint hostIp, int port)
        {
            this.driverId = driverId;
            this.hostIp = hostIp;
            this.hostPort = port;
        }

        public string GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// The request frame for the first len bytes of data.
        /// </summary>
        public byte[] Pack(byte[] data, int len)
        {
            byte[] frame = new byte[HeaderSize + len];
            frame[0] = (byte)(driverId >> 8);
            frame[1] = (byte)driverId;
            frame[2] = (byte)(hostIp >> 24);
            frame[3] = (byte)(hostIp >> 16);
            frame[4] = (byte)(hostIp >> 8);
            frame[5] = (byte)hostIp;
            frame[6] = (byte)(hostPort >> 8);
            frame[7] = (byte)hostPort;
            frame[8] = (byte)(len >> 8);
            frame[9] = (byte)len;
            if (len > 0)
            {
                Array.Copy(data, 0, frame, HeaderSize, len);
            }
            return frame;
        }

        /// <summary>
        /// Reads an answer frame into Data. False, with the reason in GetLastError, for a frame
        /// too short, a status other than success or no data (the device did not answer, as with
        /// a frame too short).
        /// </summary>
        public bool Unpack(byte[] frame)
        {
            Data = null;
            if (frame == null || frame.Length < AnswerHeaderSize)
            {
                lastError = Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT");
                return false;
            }
            int status = (frame[0] << 8) | frame[1];
            int length = (frame[2] << 8) | frame[3];
            if (status != 0)
            {
                lastError = "COMMGR error 0x" + status.ToString("X4");
                return false;
            }
            if (length == 0)
            {
                return Unpack(null);
            }
            Data = new byte[Math.Min(length, frame.Length - AnswerHeaderSize)];
            Array.Copy(frame, AnswerHeaderSize, Data, 0, Data.Length);
            lastError = "";
            return true;
        }

        /// <summary>
        /// Sends data to the device set by SetCOMMGRParams and returns its answer; null when the
        /// service cannot be reached, reports an error or the device does not answer.
        /// </summary>
        public byte[] SendThenRecv(byte[] data)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", CommSetInfo.GetCommgrPort()))
                {
                    client.ReceiveTimeout = RecvTimeout;
                    NetworkStream stream = client.GetStream();
                    byte[] request = Pack(data, data.Length);
                    stream.Write(request, 0, request.Length);
                    byte[] header = ReadExactly(stream, AnswerHeaderSize);
                    byte[] body = ReadExactly(stream, (header[2] << 8) | header[3]);
                    byte[] answer = new byte[header.Length + body.Length];
                    header.CopyTo(answer, 0);
                    body.CopyTo(answer, header.Length);
                    return Unpack(answer) ? Data : null;
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return null;
            }
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("COMMGR closed the connection");
                }
                read += n;
            }
            return buffer;
        }
    }
}
