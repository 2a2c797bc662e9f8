using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>Process data of an IO-Link port: its items' bytes, written 4 bytes per request.</summary>
    public class ProcessData
    {
        public const int PACKET_LENGTH = 4;

        public List<byte[]> ProcessDataItemList { get; } = new List<byte[]>();

        /// <summary>The items' bytes in 4-byte groups, the last one filled up with zeros.</summary>
        public MyResult<List<byte[]>> ProcessDataPacket()
        {
            byte[] bytes = ProcessDataItemList.SelectMany(x => x).ToArray();
            List<byte[]> packets = new List<byte[]>();
            for (int offset = 0; offset < bytes.Length; offset += PACKET_LENGTH)
            {
                byte[] packet = new byte[PACKET_LENGTH];
                Array.Copy(bytes, offset, packet, 0, Math.Min(PACKET_LENGTH, bytes.Length - offset));
                packets.Add(packet);
            }
            return MyResult<List<byte[]>>.OK(packets);
        }
    }
}
