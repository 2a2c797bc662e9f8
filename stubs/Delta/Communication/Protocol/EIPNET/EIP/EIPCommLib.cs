// Stand-in for the maker's EtherNet/IP library, written from how the suite calls it: EtherNet/IP
// encapsulation over TCP port 44818 (RegisterSession, UnRegisterSession, SendRRData, SendUnitData),
// a class 3 connection to the device's Message Router (Forward_Open, Forward_Close) and, on that
// connection, the CIP requests that the suite sends (IP mode, identity, TCP/IP interface, Ethernet
// link and DLR attributes, and attributes named by a path). Numbers on the wire are little-endian. A
// device that does not answer gives false or null, never an exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;

namespace Delta.Communication.Protocol.EIPNET.EIP
{
    public class EIPCommLib
    {
        private const int EipPort = 44818;
        private const int TimeoutMs = 2000;
        private const ushort RegisterSessionCommand = 0x65;
        private const ushort UnRegisterSessionCommand = 0x66;
        private const ushort SendRRDataCommand = 0x6F;
        private const ushort SendUnitDataCommand = 0x70;
        private const ushort OriginatorVendorId = 0;

        private static readonly Random random = new Random();
        private static readonly byte[] ConnectionManagerPath = { 0x20, 0x06, 0x24, 0x01 };
        private static readonly byte[] MessageRouterPath = { 0x20, 0x02, 0x24, 0x01 };
        private readonly uint originatorSerial = (uint)random.Next();

        /// <summary>
        /// Connects to the device at ip and registers a session (protocol version 1).
        /// </summary>
        public bool RegisterSession(ref SessionInfo session, string ip)
        {
            TcpClient client = new TcpClient();
            session.Client = client;
            try
            {
                if (!client.ConnectAsync(ip, EipPort).Wait(TimeoutMs))
                {
                    UnregisterSession(ref session);
                    return false;
                }
                client.ReceiveTimeout = TimeoutMs;
                client.SendTimeout = TimeoutMs;
                byte[] reply = Exchange(session, RegisterSessionCommand, new byte[] { 1, 0, 0, 0 });
                if (reply != null)
                {
                    session.SessionHandle = BitConverter.ToUInt32(reply, 4);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            UnregisterSession(ref session);
            return false;
        }

        /// <summary>
        /// Opens a class 3 connection to the Message Router; a slot above 0 routes it through that
        /// slot of the backplane port first.
        /// </summary>
        public bool ForwardOpen(ref SessionInfo session, int slot)
        {
            session.TOConnectionId = (uint)random.Next();
            session.ConnectionSerial = (ushort)random.Next(0x10000);
            session.ConnectionPath = slot > 0 ? new byte[] { 0x01, (byte)slot }.Concat(MessageRouterPath).ToArray() : MessageRouterPath;
            List<byte> cip = new List<byte> { 0x54, 2 };
            cip.AddRange(ConnectionManagerPath);
            cip.AddRange(new byte[] { 0x0A, 0x0E });                    // priority and time tick, time-out ticks
            cip.AddRange(BitConverter.GetBytes(0u));                    // O->T connection id: the device chooses it
            cip.AddRange(BitConverter.GetBytes(session.TOConnectionId));
            cip.AddRange(ConnectionTriad(session));
            cip.AddRange(new byte[] { 3, 0, 0, 0 });                    // time-out multiplier x16, reserved
            cip.AddRange(BitConverter.GetBytes(2000000u));              // O->T RPI in microseconds
            cip.AddRange(BitConverter.GetBytes((ushort)0x43F4));        // point to point, low priority, variable, 500 bytes
            cip.AddRange(BitConverter.GetBytes(2000000u));              // T->O RPI
            cip.AddRange(BitConverter.GetBytes((ushort)0x43F4));
            cip.Add(0xA3);                                              // server, application trigger, class 3
            cip.Add((byte)(session.ConnectionPath.Length / 2));
            cip.AddRange(session.ConnectionPath);
            byte[] reply = UnconnectedRequest(session, cip.ToArray());
            if (reply == null || reply.Length < 12 || reply[0] != 0xD4 || reply[2] != 0)
            {
                return false;
            }
            session.OTConnectionId = BitConverter.ToUInt32(reply, 4);
            return true;
        }

        /// <summary>
        /// Sets the IP mode of TCP/IP interface port: Set_Attribute_Single of the Configuration
        /// Control attribute (3) of the TCP/IP Interface object (class 0xF5), sent on the
        /// connection with sequence count seq. data is that DWORD (0 stored address, 1 BOOTP,
        /// 2 DHCP). Null when the device does not answer.
        /// </summary>
        public EncapsReply SetIPMode(SessionInfo session, int seq, int port, byte[] data)
        {
            byte[] cip = new byte[] { 0x10, 3, 0x20, 0xF5, 0x24, (byte)port, 0x30, 3 }.Concat(data).ToArray();
            return ConnectedRequest(session, seq, cip);
        }

        public bool ForwardOpen(ref SessionInfo session, uint slot)
        {
            return ForwardOpen(ref session, (int)slot);
        }

        /// <summary>Get_Attributes_All of the Identity object (class 1, instance 1).</summary>
        public EncapsReply GetIdentityObject(SessionInfo session, int seq)
        {
            return ConnectedRequest(session, seq, new byte[] { 0x01, 2, 0x20, 0x01, 0x24, 0x01 });
        }

        /// <summary>Configuration Control (attribute 3) of TCP/IP interface port.</summary>
        public EncapsReply GetIPMode(SessionInfo session, int seq, int port)
        {
            return GetAttribute(session, seq, 0xF5, port, 3);
        }

        /// <summary>Interface Configuration (attribute 5) of TCP/IP interface port.</summary>
        public EncapsReply GetInterfaceConfig(SessionInfo session, int seq, int port)
        {
            return GetAttribute(session, seq, 0xF5, port, 5);
        }

        public EncapsReply SetInterfaceConfig(SessionInfo session, int seq, int port, byte[] data)
        {
            return SetAttribute(session, seq, 0xF5, port, 5, data);
        }

        /// <summary>Host Name (attribute 6) of TCP/IP interface port.</summary>
        public EncapsReply GetHostName(SessionInfo session, int seq, int port)
        {
            return GetAttribute(session, seq, 0xF5, port, 6);
        }

        public EncapsReply SetHostName(SessionInfo session, int seq, int port, byte[] data)
        {
            return SetAttribute(session, seq, 0xF5, port, 6, data);
        }

        /// <summary>Interface Speed (attribute 1) of Ethernet Link port (class 0xF6).</summary>
        public EncapsReply GetInterfaceSpeed(SessionInfo session, int seq, int port)
        {
            return GetAttribute(session, seq, 0xF6, port, 1);
        }

        /// <summary>Interface Flags (attribute 2) of Ethernet Link port.</summary>
        public EncapsReply GetInterfaceFlag(SessionInfo session, int seq, int port)
        {
            return GetAttribute(session, seq, 0xF6, port, 2);
        }

        /// <summary>Get_Attributes_All of the DLR object (class 0x47, instance 1).</summary>
        public EncapsReply GetDLRParam(SessionInfo session, int seq)
        {
            return ConnectedRequest(session, seq, new byte[] { 0x01, 2, 0x20, 0x47, 0x24, 0x01 });
        }

        /// <summary>Ring Supervisor Config (attribute 4) of the DLR object.</summary>
        public EncapsReply SetDLRParam(SessionInfo session, int seq, byte[] data)
        {
            return SetAttribute(session, seq, 0x47, 1, 4, data);
        }

        /// <summary>Clears the DLR object's ring fault count (service 0x4C, Clear_Rapid_Faults).</summary>
        public EncapsReply ClearDLRCount(SessionInfo session, int seq)
        {
            return ConnectedRequest(session, seq, new byte[] { 0x4C, 2, 0x20, 0x47, 0x24, 0x01 });
        }

        /// <summary>Get_Attribute_Single of the attribute that linkPath (EPATH bytes in hex) names.</summary>
        public EncapsReply GetAttributeSingle(SessionInfo session, int seq, string linkPath)
        {
            byte[] path = ParsePath(linkPath);
            return ConnectedRequest(session, seq, new byte[] { 0x0E, (byte)(path.Length / 2) }.Concat(path).ToArray());
        }

        public EncapsReply SetAttributeSingle(SessionInfo session, int seq, string linkPath, byte[] data)
        {
            byte[] path = ParsePath(linkPath);
            return ConnectedRequest(session, seq, new byte[] { 0x10, (byte)(path.Length / 2) }.Concat(path).Concat(data ?? new byte[0]).ToArray());
        }

        /// <summary>
        /// The CIP general status as a name and description; null for 0 (success).
        /// </summary>
        public static EIPErrorInfo ReadStatus(byte status)
        {
            if (status == 0)
            {
                return null;
            }
            string[] text;
            if (!StatusTexts.TryGetValue(status, out text))
            {
                text = new[] { "Status 0x" + status.ToString("X2"), "Unknown CIP general status" };
            }
            return new EIPErrorInfo { Name = text[0], Description = text[1] };
        }

        private static readonly Dictionary<byte, string[]> StatusTexts = new Dictionary<byte, string[]>
        {
            { 0x01, new[] { "Connection failure", "A connection related service failed" } },
            { 0x02, new[] { "Resource unavailable", "The device lacks the resources for the request" } },
            { 0x03, new[] { "Invalid parameter value", "A parameter of the request is not valid" } },
            { 0x04, new[] { "Path segment error", "The path could not be parsed" } },
            { 0x05, new[] { "Path destination unknown", "The path names an object the device does not have" } },
            { 0x08, new[] { "Service not supported", "The object does not support the service" } },
            { 0x09, new[] { "Invalid attribute value", "The value written is not valid" } },
            { 0x0C, new[] { "Object state conflict", "The object cannot do this in its present state" } },
            { 0x0E, new[] { "Attribute not settable", "The attribute cannot be written" } },
            { 0x0F, new[] { "Privilege violation", "Access is not allowed" } },
            { 0x10, new[] { "Device state conflict", "The device cannot do this in its present state" } },
            { 0x13, new[] { "Not enough data", "The request holds too little data" } },
            { 0x14, new[] { "Attribute not supported", "The object does not have the attribute" } },
            { 0x15, new[] { "Too much data", "The request holds too much data" } },
            { 0x16, new[] { "Object does not exist", "The object instance does not exist" } },
            { 0x1F, new[] { "Vendor specific error", "See the device's additional status" } },
            { 0x20, new[] { "Invalid parameter", "A parameter of the request is not valid" } },
        };

        private EncapsReply GetAttribute(SessionInfo session, int seq, byte classId, int instance, byte attribute)
        {
            return ConnectedRequest(session, seq, new byte[] { 0x0E, 3, 0x20, classId, 0x24, (byte)instance, 0x30, attribute });
        }

        private EncapsReply SetAttribute(SessionInfo session, int seq, byte classId, int instance, byte attribute, byte[] data)
        {
            return ConnectedRequest(session, seq, new byte[] { 0x10, 3, 0x20, classId, 0x24, (byte)instance, 0x30, attribute }.Concat(data ?? new byte[0]).ToArray());
        }

        /// <summary>"20 0F 24 01 30 01" or "200F24013001" as bytes.</summary>
        private static byte[] ParsePath(string linkPath)
        {
            string hex = new string((linkPath ?? "").Where(Uri.IsHexDigit).ToArray());
            byte[] path = new byte[hex.Length / 2];
            for (int i = 0; i < path.Length; i++)
            {
                path[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return path;
        }

        public void ForwardClose(ref SessionInfo session)
        {
            if (session.ConnectionPath == null)
            {
                return;
            }
            List<byte> cip = new List<byte> { 0x4E, 2 };
            cip.AddRange(ConnectionManagerPath);
            cip.AddRange(new byte[] { 0x0A, 0x0E });
            cip.AddRange(ConnectionTriad(session));
            cip.Add((byte)(session.ConnectionPath.Length / 2));
            cip.Add(0);
            cip.AddRange(session.ConnectionPath);
            UnconnectedRequest(session, cip.ToArray());
            session.OTConnectionId = 0;
            session.ConnectionPath = null;
        }

        public void UnregisterSession(ref SessionInfo session)
        {
            if (session.Client == null)
            {
                return;
            }
            try
            {
                byte[] packet = Encapsulate(UnRegisterSessionCommand, session.SessionHandle, new byte[0]);
                session.Client.GetStream().Write(packet, 0, packet.Length);
            }
            catch (Exception)
            {
            }
            session.Client.Close();
            session = new SessionInfo();
        }

        /// <summary>Connection serial number, originator vendor id and originator serial number.</summary>
        private byte[] ConnectionTriad(SessionInfo session)
        {
            return BitConverter.GetBytes(session.ConnectionSerial).Concat(BitConverter.GetBytes(OriginatorVendorId))
                .Concat(BitConverter.GetBytes(originatorSerial)).ToArray();
        }

        /// <summary>SendRRData with a null address item; returns the CIP reply, or null.</summary>
        private static byte[] UnconnectedRequest(SessionInfo session, byte[] cip)
        {
            List<byte> data = new List<byte>();
            data.AddRange(new byte[6]);                                 // interface handle 0 (CIP), time-out
            data.AddRange(BitConverter.GetBytes((ushort)2));
            data.AddRange(new byte[4]);                                 // null address item
            data.AddRange(BitConverter.GetBytes((ushort)0xB2));         // unconnected data item
            data.AddRange(BitConverter.GetBytes((ushort)cip.Length));
            data.AddRange(cip);
            byte[] reply = Exchange(session, SendRRDataCommand, data.ToArray());
            return reply == null || reply.Length < 24 + 20 ? null : reply.Skip(24 + 16).ToArray();
        }

        /// <summary>SendUnitData on the session's connection; the reply's data part, or null.</summary>
        private static EncapsReply ConnectedRequest(SessionInfo session, int seq, byte[] cip)
        {
            List<byte> data = new List<byte>();
            data.AddRange(new byte[6]);
            data.AddRange(BitConverter.GetBytes((ushort)2));
            data.AddRange(BitConverter.GetBytes((ushort)0xA1));         // connected address item
            data.AddRange(BitConverter.GetBytes((ushort)4));
            data.AddRange(BitConverter.GetBytes(session.OTConnectionId));
            data.AddRange(BitConverter.GetBytes((ushort)0xB1));         // connected data item
            data.AddRange(BitConverter.GetBytes((ushort)(cip.Length + 2)));
            data.AddRange(BitConverter.GetBytes((ushort)seq));
            data.AddRange(cip);
            byte[] reply = Exchange(session, SendUnitDataCommand, data.ToArray());
            if (reply == null || reply.Length < 24 + 26)
            {
                return null;
            }
            return new EncapsReply { EncapsData = reply.Skip(24).ToArray() };
        }

        /// <summary>
        /// Sends one encapsulation packet and reads the reply (24-byte header and data). Null when
        /// there is no session, the device does not answer in time or the reply's status is not 0.
        /// </summary>
        private static byte[] Exchange(SessionInfo session, ushort command, byte[] data)
        {
            if (session.Client == null || !session.Client.Connected)
            {
                return null;
            }
            try
            {
                NetworkStream stream = session.Client.GetStream();
                byte[] packet = Encapsulate(command, session.SessionHandle, data);
                stream.Write(packet, 0, packet.Length);
                byte[] header = ReadExactly(stream, 24);
                byte[] reply = header.Concat(ReadExactly(stream, BitConverter.ToUInt16(header, 2))).ToArray();
                return BitConverter.ToUInt32(header, 8) == 0 ? reply : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Header: command, length, session handle, status, sender context (8), options.</summary>
        private static byte[] Encapsulate(ushort command, uint sessionHandle, byte[] data)
        {
            return BitConverter.GetBytes(command).Concat(BitConverter.GetBytes((ushort)data.Length))
                .Concat(BitConverter.GetBytes(sessionHandle)).Concat(new byte[16]).Concat(data).ToArray();
        }

        private static byte[] ReadExactly(Stream stream, int count)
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
