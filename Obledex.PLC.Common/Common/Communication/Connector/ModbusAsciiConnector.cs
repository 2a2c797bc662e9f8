/*
 * Implements Modbus ASCII framing on top of ModbusSerialConnector. Frame turns a binary frame into
 * text for sending. Receive reverses this: it skips to the next ':', gathers characters up to LF,
 * decodes them as hex, then checks and strips the LRC. Lrc serves both directions.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Modbus ASCII: ':' then the frame's bytes and their LRC (the two's complement of their sum)
    /// as upper-case hex digits, then CR LF.
    /// </summary>
    internal sealed class ModbusAsciiConnector : ModbusSerialConnector
    {
        internal ModbusAsciiConnector(byte slaveId, SerialPort port, int timeoutMs, int retryCount) : base(slaveId, port, timeoutMs, retryCount)
        {
        }

        internal ModbusAsciiConnector(byte slaveId, Stream stream, int timeoutMs) : base(slaveId, stream, timeoutMs)
        {
        }

        /// <summary>
        /// Sums the first count bytes with byte wraparound and negates the sum, so the bytes plus
        /// their LRC add to zero; for example, 01 03 sum to 04 and give FC.
        /// </summary>
        internal static byte Lrc(byte[] data, int count)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += data[i];
            }
            return (byte)-sum;
        }

        protected override byte[] Frame(byte[] frame)
        {
            StringBuilder text = new StringBuilder(":");
            foreach (byte value in frame)
            {
                text.Append(value.ToString("X2"));
            }
            text.Append(Lrc(frame, frame.Length).ToString("X2")).Append("\r\n");
            return Encoding.ASCII.GetBytes(text.ToString());
        }

        protected override byte[] Receive()
        {
            int value;
            // Bytes before the ':' are discarded; a negative ReadByte result ends the wait as no
            // answer.
            do
            {
                value = ReadByte(TimeoutMs);
                if (value < 0)
                {
                    throw NoResponse();
                }
            }
            while (value != ':');
            StringBuilder text = new StringBuilder();
            while ((value = ReadByte(TimeoutMs)) != '\n')
            {
                if (value < 0)
                {
                    throw NoResponse();
                }
                text.Append((char)value);
            }
            // The integer division below drops any odd trailing character; Convert.ToByte throws
            // FormatException on a non-hex pair.
            string hex = text.ToString().TrimEnd('\r');
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            // The last decoded byte is the received LRC. Fewer than two bytes before it, such as a
            // missing address or function code, is rejected like a checksum mismatch.
            int length = bytes.Length - 1;
            if (length < 2 || Lrc(bytes, length) != bytes[length])
            {
                throw new InvalidDataException(Language.ChecksumError);
            }
            byte[] frame = new byte[length];
            Array.Copy(bytes, frame, length);
            return frame;
        }
    }
}
