using System;
using System.IO.Ports;

namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// Master side of a Modbus link. The TCP, RTU and ASCII connectors share its send, wait and
    /// retry cycle; each one adds its own framing.
    /// </summary>
    public abstract class ModbusMaster : IConnector
    {
        protected ModbusMaster(byte slaveId, int timeoutMs, int retryCount)
        {
            SlaveId = slaveId;
            TimeoutMs = timeoutMs;
            RetryCount = retryCount;
        }

        public byte SlaveId { get; }

        public int TimeoutMs { get; }

        /// <summary>How many times a request is sent again after an answer does not come in time.</summary>
        public int RetryCount { get; }

        public static ModbusMaster GetModbusTCP(byte slaveId, string ipAddress, int port, int timeoutMs, int retryCount)
        {
            return new ModbusTcpConnector(slaveId, ipAddress, port, timeoutMs, retryCount);
        }

        public static ModbusMaster GetModbusRTU(byte slaveId, string portName, int baudRate, Parity parity, StopBits stopBits, int timeoutMs, int retryCount)
        {
            return new ModbusRtuConnector(slaveId, new SerialPort(portName, baudRate, parity, 8, stopBits), timeoutMs, retryCount);
        }

        public static ModbusMaster GetModbusASCII(byte slaveId, string portName, int baudRate, int dataBits, Parity parity, StopBits stopBits, int timeoutMs, int retryCount)
        {
            return new ModbusAsciiConnector(slaveId, new SerialPort(portName, baudRate, parity, dataBits, stopBits), timeoutMs, retryCount);
        }

        public abstract void Open();

        public abstract void Close();

        public abstract bool IsConnected();

        public byte[] SendAndReceive(byte[] frame)
        {
            if (!IsConnected())
            {
                Open();
            }
            for (int attempt = 0; ; attempt++)
            {
                Send(frame);
                try
                {
                    return Receive();
                }
                catch (TimeoutException) when (attempt < RetryCount)
                {
                }
            }
        }

        /// <summary>Writes one frame with the transport's framing.</summary>
        protected abstract void Send(byte[] frame);

        /// <summary>Reads one answer and returns it without the transport's framing.</summary>
        protected abstract byte[] Receive();

        protected TimeoutException NoResponse()
        {
            return new TimeoutException(string.Format(Language.NoResponse, TimeoutMs));
        }
    }
}
