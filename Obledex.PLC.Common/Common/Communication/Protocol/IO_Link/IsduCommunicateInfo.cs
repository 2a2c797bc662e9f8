using System;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// An ISDU (parameter) request to the device on an IO-Link master port. The request is port,
    /// service (1 read, 2 write), index (2 bytes), subindex and the data to write. The master's
    /// answer is a state (0 pending, 1 done, 2 error), the data length (2 bytes) and the data.
    /// </summary>
    public class IsduCommunicateInfo
    {
        public IsduCommunicateInfo(short slaveId, int bid, int sid, byte portIndex, ushort index, byte subIndex, int dataByteLength)
        {
            SlaveId = slaveId;
            BID = bid;
            SID = sid;
            PortIndex = portIndex;
            Index = index;
            SubIndex = subIndex;
            DataByteLength = dataByteLength;
        }

        public short SlaveId { get; }

        public int BID { get; }

        public int SID { get; }

        public byte PortIndex { get; }

        public ushort Index { get; }

        public byte SubIndex { get; }

        /// <summary>Bytes expected in the answer.</summary>
        public int DataByteLength { get; }

        /// <summary>Data to write; a read when empty.</summary>
        public byte[] WriteData { get; set; } = new byte[0];

        public IsduResult IsduResult { get; } = new IsduResult();

        public MyResult<byte[]> GetIsduRequest()
        {
            byte[] request = new byte[5 + WriteData.Length];
            request[0] = PortIndex;
            request[1] = (byte)(WriteData.Length == 0 ? 1 : 2);
            request[2] = (byte)(Index >> 8);
            request[3] = (byte)Index;
            request[4] = SubIndex;
            WriteData.CopyTo(request, 5);
            return MyResult<byte[]>.OK(request);
        }

        public void SetIsduResult(byte[] data)
        {
            IsduResult.IsduAnswer = data.Length < 3 || data[0] == 0 ? (IsduCommunicateStatus?)null
                : data[0] == 1 ? IsduCommunicateStatus.Sucess : IsduCommunicateStatus.Error;
            int length = data.Length < 3 ? 0 : Math.Min((data[1] << 8) | data[2], data.Length - 3);
            IsduResult.Data = new byte[length];
            Array.Copy(data, 3, IsduResult.Data, 0, length);
        }
    }
}
