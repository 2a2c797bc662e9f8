// Stand-in for an EtherNet/IP device: it is no device. It stands for one so that the suite's IP
// mode commands run on this machine. It answers EtherNet/IP encapsulation on TCP port 44818 of the
// address it is given: it registers sessions, accepts Forward_Open and Forward_Close of a class 3
// connection and, on that connection, Set_Attribute_Single of the Configuration Control attribute
// of its one TCP/IP Interface object (class 0xF5, instance 1, attribute 3). It records that value
// (0 stored address, 1 BOOTP, 2 DHCP) and prints it. The other objects it answers are in Objects.cs;
// any other request gets an error status.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EipDevice
{
    public partial class Device
    {
        public const int Port = 44818;
        private static readonly byte[] ConfigurationControlPath = { 0x20, 0xF5, 0x24, 0x01, 0x30, 0x03 };

        private readonly TcpListener listener;
        private int nextId;

        public Device(IPAddress address)
        {
            this.listener = new TcpListener(address, Port);
            address.GetAddressBytes().CopyTo(this.InterfaceConfiguration, 0);
        }

        /// <summary>The last IP mode set on the TCP/IP interface, null before the first.</summary>
        public uint? ConfigurationControl { get; private set; }

        public void Start()
        {
            this.listener.Start();
            new Thread(this.Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            this.listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = this.listener.AcceptTcpClient();
                    new Thread(() => this.Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>One session: encapsulation packets until UnRegisterSession or the end of the stream.</summary>
        private void Serve(TcpClient client)
        {
            uint otId = 0, toId = 0;
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        byte[] header = Read(stream, 24);
                        byte[] data = Read(stream, BitConverter.ToUInt16(header, 2));
                        byte[] reply;
                        switch (BitConverter.ToUInt16(header, 0))
                        {
                            case 0x65:  // RegisterSession: the same data back, with a new session handle
                                Array.Copy(BitConverter.GetBytes(Interlocked.Increment(ref this.nextId)), 0, header, 4, 4);
                                reply = data;
                                break;
                            case 0x66:  // UnRegisterSession: no reply
                                return;
                            case 0x6F:  // SendRRData
                                reply = this.Unconnected(data.Skip(16).ToArray(), ref otId, ref toId);
                                break;
                            case 0x70:  // SendUnitData, only on the open connection
                                if (BitConverter.ToUInt32(data, 12) != otId || otId == 0)
                                {
                                    continue;
                                }
                                reply = this.Connected(data, toId);
                                break;
                            default:    // invalid or unsupported command
                                Array.Copy(BitConverter.GetBytes(1u), 0, header, 8, 4);
                                reply = new byte[0];
                                break;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)reply.Length), 0, header, 2, 2);
                        stream.Write(header.Concat(reply).ToArray(), 0, 24 + reply.Length);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>Forward_Open and Forward_Close to the Connection Manager; the reply goes in an unconnected data item.</summary>
        private byte[] Unconnected(byte[] cip, ref uint otId, ref uint toId)
        {
            byte[] request = cip.Skip(2 + 2 * cip[1]).ToArray();
            byte[] reply;
            if (cip[0] == 0x54)
            {
                otId = (uint)Interlocked.Increment(ref this.nextId);
                toId = BitConverter.ToUInt32(request, 6);
                // Connection ids, the connection triad, both RPIs as the actual intervals, no application reply.
                reply = new byte[] { 0xD4, 0, 0, 0 }.Concat(BitConverter.GetBytes(otId)).Concat(BitConverter.GetBytes(toId))
                    .Concat(request.Skip(10).Take(8)).Concat(request.Skip(22).Take(4)).Concat(request.Skip(28).Take(4))
                    .Concat(new byte[2]).ToArray();
            }
            else if (cip[0] == 0x4E)
            {
                otId = toId = 0;
                reply = new byte[] { 0xCE, 0, 0, 0 }.Concat(request.Skip(2).Take(8)).Concat(new byte[2]).ToArray();
            }
            else
            {
                reply = new byte[] { (byte)(cip[0] | 0x80), 0, 0x08, 0 };  // service not supported
            }
            return new byte[8] { 0, 0, 0, 0, 0, 0, 2, 0 }.Concat(new byte[4]).Concat(new byte[] { 0xB2, 0 })
                .Concat(BitConverter.GetBytes((ushort)reply.Length)).Concat(reply).ToArray();
        }

        /// <summary>A request on the connection: sequence count at 20, the CIP request from 22.</summary>
        private byte[] Connected(byte[] data, uint toId)
        {
            byte[] cip = data.Skip(22).ToArray();
            byte status = 0x08;  // service not supported
            byte[] value = new byte[0];
            if (cip[0] == 0x10)
            {
                status = 0x05;   // path destination unknown
                if (cip[1] == 3 && cip.Skip(2).Take(6).SequenceEqual(ConfigurationControlPath) && cip.Length >= 12)
                {
                    this.ConfigurationControl = BitConverter.ToUInt32(cip, 8);
                    Console.WriteLine("IP mode set to {0} (0 stored address, 1 BOOTP, 2 DHCP)", this.ConfigurationControl);
                    status = 0;
                }
            }
            if (status != 0)
            {
                status = this.Answer(cip, ref value);  // the other objects (Objects.cs)
            }
            byte[] reply = new byte[] { (byte)(cip[0] | 0x80), 0, status, 0 }.Concat(value).ToArray();
            return new byte[8] { 0, 0, 0, 0, 0, 0, 2, 0 }.Concat(new byte[] { 0xA1, 0, 4, 0 }).Concat(BitConverter.GetBytes(toId))
                .Concat(new byte[] { 0xB1, 0 }).Concat(BitConverter.GetBytes((ushort)(reply.Length + 2)))
                .Concat(data.Skip(20).Take(2)).Concat(reply).ToArray();
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
            }
            return buffer;
        }
    }
}
