// Stand-in for the communication manager (COMMGR), the maker's local service (not rebuilt): it passes
// each request to its target device over Modbus TCP and returns the device's answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Commgr
{
    /// <summary>
    /// Listens on 127.0.0.1. A request is driver id (2 bytes), target IP (4), target port (2), data
    /// length (2) and data: the device address and the Modbus PDU. Every driver is taken for an
    /// Ethernet driver: the data goes to the target over Modbus TCP, on one connection per client
    /// and target. The answer is status (2; 0 done, TARGET_UNREACHABLE when the target takes no
    /// connection), data length (2) and the device's answer, empty when it does not answer in
    /// time. Numbers are big-endian. A route sends the requests for one target address to another.
    /// </summary>
    public sealed class CommgrServer : IDisposable
    {
        public const ushort TARGET_UNREACHABLE = 0x0001;
        private const int DEVICE_TIMEOUT_MS = 3000;

        private readonly Dictionary<string, string> routes;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        /// <param name="routes">"ip:port" of a target to "ip:port" where it is reached instead.</param>
        public CommgrServer(IDictionary<string, string> routes)
        {
            this.routes = new Dictionary<string, string>(routes);
        }

        /// <summary>The requests passed on, as "driver id target ip:port".</summary>
        public List<string> Log { get; } = new List<string>();

        /// <summary>Listens on the port (0: any free one) and returns it.</summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            listener?.Stop();
            lock (clients)
            {
                clients.ForEach(x => x.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            Dictionary<string, TcpClient> devices = new Dictionary<string, TcpClient>();
            ushort transactionId = 0;
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] header = Read(stream, 10);
                    byte[] data = Read(stream, (header[8] << 8) | header[9]);
                    string target = new IPAddress(header.Skip(2).Take(4).ToArray()) + ":" + ((header[6] << 8) | header[7]);
                    lock (Log)
                    {
                        Log.Add(((header[0] << 8) | header[1]) + " " + target);
                    }
                    string address = routes.TryGetValue(target, out string routed) ? routed : target;
                    ushort status = 0;
                    byte[] answer = new byte[0];
                    try
                    {
                        if (!devices.TryGetValue(address, out TcpClient device))
                        {
                            device = new TcpClient();
                            devices[address] = device;
                            device.Connect(address.Substring(0, address.LastIndexOf(':')), int.Parse(address.Substring(address.LastIndexOf(':') + 1)));
                            device.ReceiveTimeout = DEVICE_TIMEOUT_MS;
                        }
                        answer = Forward(device.GetStream(), ++transactionId, data);
                    }
                    catch (Exception ex) when (ex is SocketException || ex is IOException || ex is InvalidOperationException || ex is ArgumentException)
                    {
                        // No connection (also to an address that names no host, such as 0.0.0.0), or no answer in
                        // time: the next request connects anew.
                        status = devices[address].Connected ? (ushort)0 : TARGET_UNREACHABLE;
                        devices[address].Close();
                        devices.Remove(address);
                    }
                    byte[] reply = new byte[4 + answer.Length];
                    reply[0] = (byte)(status >> 8);
                    reply[1] = (byte)status;
                    reply[2] = (byte)(answer.Length >> 8);
                    reply[3] = (byte)answer.Length;
                    answer.CopyTo(reply, 4);
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (IOException)
            {
                // The client closed the connection.
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                foreach (TcpClient device in devices.Values)
                {
                    device.Close();
                }
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>Sends the frame behind an MBAP header and returns the answer with the same transaction id.</summary>
        private static byte[] Forward(NetworkStream device, ushort transactionId, byte[] frame)
        {
            byte[] adu = new byte[6 + frame.Length];
            adu[0] = (byte)(transactionId >> 8);
            adu[1] = (byte)transactionId;
            adu[4] = (byte)(frame.Length >> 8);
            adu[5] = (byte)frame.Length;
            frame.CopyTo(adu, 6);
            device.Write(adu, 0, adu.Length);
            while (true)
            {
                byte[] header = Read(device, 6);
                byte[] answer = Read(device, (header[4] << 8) | header[5]);
                if (((header[0] << 8) | header[1]) == transactionId)
                {
                    return answer;
                }
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    throw new IOException();
                }
                offset += read;
            }
            return buffer;
        }
    }
}
