/*
 * Frames Modbus RTU requests and reads their answers for the serial connector. The base Send
 * writes what Frame returns, which is the request with its CRC appended. Receive takes the first
 * answer byte within TimeoutMs, gathers the rest until FRAME_GAP_MS of silence, then checks and
 * drops the CRC.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Modbus RTU: the frame's bytes followed by their CRC-16 (polynomial 0xA001, start 0xFFFF),
    /// low byte first. A frame ends where the line falls silent.
    /// </summary>
    internal sealed class ModbusRtuConnector : ModbusSerialConnector
    {
        /// <summary>Silence that ends a frame, well above 3.5 characters at any usual baud rate.</summary>
        private const int FRAME_GAP_MS = 50;

        internal ModbusRtuConnector(byte slaveId, SerialPort port, int timeoutMs, int retryCount) : base(slaveId, port, timeoutMs, retryCount)
        {
        }

        /// <summary>
        /// Here the base fixes retries at zero, so an answer that never starts throws at once.
        /// </summary>
        internal ModbusRtuConnector(byte slaveId, Stream stream, int timeoutMs) : base(slaveId, stream, timeoutMs)
        {
        }

        internal static ushort Crc16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        protected override byte[] Frame(byte[] frame)
        {
            byte[] adu = new byte[frame.Length + 2];
            frame.CopyTo(adu, 0);
            // Low byte first: a CRC of 0x1234 ends the frame with 0x34, 0x12.
            ushort crc = Crc16(frame, frame.Length);
            adu[frame.Length] = (byte)crc;
            adu[frame.Length + 1] = (byte)(crc >> 8);
            return adu;
        }

        protected override byte[] Receive()
        {
            // Only the first byte gets the full timeout; its TimeoutException is what lets
            // SendAndReceive retry.
            int value = ReadByte(TimeoutMs);
            if (value < 0)
            {
                throw NoResponse();
            }
            List<byte> adu = new List<byte>();
            for (; value >= 0; value = ReadByte(FRAME_GAP_MS))
            {
                adu.Add((byte)value);
            }
            byte[] bytes = adu.ToArray();
            int length = bytes.Length - 2;
            // A 5-byte answer gives length 3, and the CRC of bytes 0 to 2 must equal bytes[3] |
            // bytes[4] << 8; an answer under 4 bytes is rejected as well.
            if (length < 2 || Crc16(bytes, length) != (bytes[length] | (bytes[length + 1] << 8)))
            {
                throw new InvalidDataException(Language.ChecksumError);
            }
            return adu.GetRange(0, length).ToArray();
        }
    }
}
