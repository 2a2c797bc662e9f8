using System;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.Modbus
{
    /// <summary>
    /// The answer to Read Device Identification (MEI type 0x0E): MEI type, read code, conformity
    /// level, more follows, next object id, object count, then per object its id, length and value.
    /// </summary>
    public class ReadBasicIdentification
    {
        /// <summary>Per object: id, length, value.</summary>
        public List<Tuple<byte, byte, byte[]>> ObjectDataList { get; } = new List<Tuple<byte, byte, byte[]>>();

        public bool Unpack(byte[] data)
        {
            ObjectDataList.Clear();
            if (data == null || data.Length < 6 || data[0] != 0x0E)
            {
                return false;
            }
            int offset = 6;
            for (int i = 0; i < data[5]; i++)
            {
                if (offset + 2 > data.Length || offset + 2 + data[offset + 1] > data.Length)
                {
                    return false;
                }
                byte[] value = new byte[data[offset + 1]];
                Array.Copy(data, offset + 2, value, 0, value.Length);
                ObjectDataList.Add(Tuple.Create(data[offset], data[offset + 1], value));
                offset += 2 + value.Length;
            }
            return true;
        }
    }
}
