using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Link to a device through the communication manager (COMMGR), the local service that passes
    /// each request to the device over one of its drivers and returns the device's answer. Over TCP
    /// to 127.0.0.1:ServicePort.
    /// <para>Request: driver id (2 bytes), target IP (4), target port (2), data length (2), data.
    /// Answer: status (2; 0 is success, else the service's error code), data length (2), data. A
    /// length of 0 means that the device did not answer. Numbers are big-endian. The data is the
    /// frame of IConnector: the device address followed by the Modbus PDU.</para>
    /// </summary>
    public class COMMGR : IConnector
    {
        private const int HEADER_LENGTH = 10;
        private const int ANSWER_HEADER_LENGTH = 4;
        private TcpClient client;
        private NetworkStream stream;

        /// <param name="ipAddress">The target's address as IPAddressExtension.ToUint gives it.</param>
        /// <param name="timeoutMs">How long to wait for the connection and for each answer.</param>
        public COMMGR(int driverId, uint ipAddress, int port, int timeoutMs)
        {
            DriverID = (ushort)driverId;
            PLCIPAddr = ipAddress;
            RemotePort = (ushort)port;
            TimeoutMs = timeoutMs;
        }

        /// <summary>The port on which the communication manager listens on this machine.</summary>
        public static int ServicePort { get; set; } = 8895;

        public ushort DriverID { get; }

        public uint PLCIPAddr { get; }

        public ushort RemotePort { get; }

        public int TimeoutMs { get; }

        /// <summary>A new, closed link with the same parameters.</summary>
        public object CloneCommunicationParameters()
        {
            return new COMMGR(DriverID, PLCIPAddr, RemotePort, TimeoutMs);
        }

        public void Open()
        {
            Close();
            client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(IPAddress.Loopback, ServicePort).Wait(TimeoutMs))
                {
                    throw new TimeoutException(string.Format(Language.NoResponse, TimeoutMs));
                }
            }
            catch (AggregateException ex)
            {
                Close();
                throw ex.InnerException;
            }
            catch
            {
                Close();
                throw;
            }
            stream = client.GetStream();
            stream.ReadTimeout = TimeoutMs;
        }

        public void Close()
        {
            stream = null;
            client?.Close();
            client = null;
        }

        public bool IsConnected()
        {
            return client != null && client.Connected;
        }

        public byte[] SendAndReceive(byte[] frame)
        {
            if (!IsConnected())
            {
                Open();
            }
            byte[] target = new IPAddress(PLCIPAddr).GetAddressBytes();
            byte[] request = new byte[HEADER_LENGTH + frame.Length];
            request[0] = (byte)(DriverID >> 8);
            request[1] = (byte)DriverID;
            target.CopyTo(request, 2);
            request[6] = (byte)(RemotePort >> 8);
            request[7] = (byte)RemotePort;
            request[8] = (byte)(frame.Length >> 8);
            request[9] = (byte)frame.Length;
            frame.CopyTo(request, HEADER_LENGTH);
            stream.Write(request, 0, request.Length);

            byte[] header = ModbusTcpConnector.Read(stream, ANSWER_HEADER_LENGTH, TimeoutMs);
            int status = (header[0] << 8) | header[1];
            byte[] data = ModbusTcpConnector.Read(stream, (header[2] << 8) | header[3], TimeoutMs);
            if (status != 0)
            {
                throw new IOException(string.Format(Language.CommgrError, status));
            }
            if (data.Length == 0)
            {
                throw new TimeoutException(string.Format(Language.NoResponse, TimeoutMs));
            }
            return data;
        }
    }
}
