using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Communication.Connector;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Conversions of the numbers that a PLC or a legacy file keeps for a description-file version
    /// (a version's hex digits without its dots are the number: "1.02" is 0x0102), and the checksums
    /// of the blocks that go to a PLC.
    /// </summary>
    public static class DataConvert
    {
        /// <summary>
        /// The version text of a version number whose last two bytes are the major and the minor
        /// version: 0x0102 gives "1.02".
        /// </summary>
        public static string GetDdfVersionFromLast2Bytes(int version)
        {
            return ((version >> 8) & 0xFF).ToString("X") + "." + (version & 0xFF).ToString("X2");
        }

        /// <summary>The number of a version: "1.02" gives 0x0102.</summary>
        public static uint GetDdfVersionFromString(string version)
        {
            return Convert.ToUInt32(version.Replace(".", string.Empty), 16);
        }

        /// <summary>
        /// The version text of a version number whose last three bytes are the major, minor and
        /// build version: 0x010203 gives "1.02.03".
        /// </summary>
        public static string GetDdfVersionFromLast3Bytes(uint version)
        {
            return ((version >> 16) & 0xFF).ToString("X") + "." + ((version >> 8) & 0xFF).ToString("X2") + "." + (version & 0xFF).ToString("X2");
        }

        /// <summary>The CRC-16 of the bytes, as a Modbus RTU frame carries it.</summary>
        public static ushort CalculateCRCCheckSum(List<byte> data)
        {
            return ModbusRtuConnector.Crc16(data.ToArray(), data.Count);
        }

        /// <summary>
        /// The LRC of the bytes: the two's complement of their sum, kept to 16 bits.
        /// </summary>
        public static ushort CalculateLRCCheckSum(byte[] data)
        {
            int sum = 0;
            foreach (var b in data)
            {
                sum += b;
            }
            return (ushort)(-sum);
        }

        /// <summary>Each word as two bytes, high byte first.</summary>
        public static List<byte> ConvertWordListToByteList(IEnumerable<ushort> words)
        {
            var bytes = new List<byte>();
            foreach (var word in words)
            {
                bytes.Add((byte)(word >> 8));
                bytes.Add((byte)word);
            }
            return bytes;
        }

        /// <summary>
        /// The programming software's data type of a value of the bit length: BOOL, BYTE, WORD,
        /// DWORD, LWORD, or an array of words for a longer value.
        /// </summary>
        public static string ConvertBitLengthToIspTagDataType(this int bitLength)
        {
            if (bitLength <= 1)
            {
                return "BOOL";
            }
            if (bitLength <= 8)
            {
                return "BYTE";
            }
            if (bitLength <= 16)
            {
                return "WORD";
            }
            if (bitLength <= 32)
            {
                return "DWORD";
            }
            if (bitLength <= 64)
            {
                return "LWORD";
            }
            return $"ARRAY [{(bitLength + 15) / 16}] OF WORD";
        }
    }
}
