using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Communication.Tests")]

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Modbus over a serial port. RTU and ASCII differ only in how a frame is written and where it
    /// ends. The connector reads and writes the port's stream, or a stream handed in.
    /// </summary>
    internal abstract class ModbusSerialConnector : ModbusMaster
    {
        private readonly SerialPort port;
        private Stream stream;

        protected ModbusSerialConnector(byte slaveId, SerialPort port, int timeoutMs, int retryCount)
            : base(slaveId, timeoutMs, retryCount)
        {
            this.port = port;
        }

        /// <summary>A link over a stream in place of a port, which stays open.</summary>
        protected ModbusSerialConnector(byte slaveId, Stream stream, int timeoutMs)
            : base(slaveId, timeoutMs, 0)
        {
            this.stream = stream;
        }

        public override void Open()
        {
            if (port != null)
            {
                port.Open();
                stream = port.BaseStream;
            }
        }

        public override void Close()
        {
            if (port != null)
            {
                port.Close();
                stream = null;
            }
        }

        public override bool IsConnected()
        {
            return port == null || port.IsOpen;
        }

        protected override void Send(byte[] frame)
        {
            byte[] adu = Frame(frame);
            stream.Write(adu, 0, adu.Length);
        }

        /// <summary>The frame as it goes on the line.</summary>
        protected abstract byte[] Frame(byte[] frame);

        /// <summary>
        /// Reads one byte, waiting at most waitMs. Returns -1 when none comes in that time.
        /// </summary>
        protected int ReadByte(int waitMs)
        {
            if (port != null)
            {
                port.ReadTimeout = waitMs;
            }
            else
            {
                stream.ReadTimeout = waitMs;
            }
            int value;
            try
            {
                value = stream.ReadByte();
            }
            catch (TimeoutException)
            {
                return -1;
            }
            catch (IOException)
            {
                // A stream (not a port) reports its read timeout this way.
                return -1;
            }
            if (value < 0)
            {
                throw new IOException(Language.ConnectionClosed);
            }
            return value;
        }
    }
}
