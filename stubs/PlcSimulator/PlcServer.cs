// Stand-in for a PLC (a device, not rebuilt): the Modbus TCP server in front of the two CPUs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;

[assembly: InternalsVisibleTo("Communication.Tests")]
[assembly: InternalsVisibleTo("LCWizard.Tests")]

namespace PlcSimulator
{
    /// <summary>
    /// A Modbus TCP server on 127.0.0.1 that holds one AS rack and one AH rack (either of which a file may
    /// leave out), read from a JSON file. Each frame goes to the CPU or device whose slave id is its unit id; a frame for any other unit
    /// gets no answer, as on a line with no such device.
    /// </summary>
    public sealed class PlcServer : IDisposable
    {
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        [JsonProperty]
        internal AsCpu AS { get; set; }

        [JsonProperty]
        internal AhCpu AH { get; set; }

        /// <summary>An AH RTU (AhRtu.cs), which a file may hold in place of the racks.</summary>
        [JsonProperty]
        internal AhRtu Rtu { get; set; }

        /// <summary>Devices with a parameter backup area on the line (BackupDevice.cs).</summary>
        [JsonProperty]
        internal List<BackupDevice> Devices { get; set; } = new List<BackupDevice>();

        public static PlcServer Load(string configPath)
        {
            PlcServer server = JsonConvert.DeserializeObject<PlcServer>(File.ReadAllText(configPath));
            server.AS?.Load();
            server.AH?.Load();
            server.Rtu?.Load();
            return server;
        }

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
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    while (true)
                    {
                        byte[] header = Read(stream, 6);
                        byte[] frame = Read(stream, (header[4] << 8) | header[5]);
                        Cpu cpu = frame[0] == AS?.SlaveId ? AS : frame[0] == AH?.SlaveId ? (Cpu)AH : frame[0] == Rtu?.SlaveId ? Rtu : Cpu.IsStatus(frame) ? (Cpu)AH ?? AS : null;
                        byte[] answer = cpu != null ? cpu.Answer(frame) : BackupDevice.Answer(Devices, frame);
                        if (answer == null)
                        {
                            continue;
                        }
                        byte[] adu = new byte[6 + answer.Length];
                        adu[0] = header[0];
                        adu[1] = header[1];
                        adu[4] = (byte)(answer.Length >> 8);
                        adu[5] = (byte)answer.Length;
                        answer.CopyTo(adu, 6);
                        stream.Write(adu, 0, adu.Length);
                    }
                }
            }
            catch (IOException)
            {
                // The master closed the connection.
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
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
