using Obledex.PLC.Common.Communication.Connector;

namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// A link to one PLC and the packet factories that build its requests. A factory keeps the last
    /// request and answer, so each answer is read before the next exchange.
    /// </summary>
    public class Communication
    {
        private readonly IConnector connector;

        public Communication(IConnector connector)
        {
            this.connector = connector;
        }

        public AhPacketFactory AhPacketFactory { get; } = new AhPacketFactory();

        public AsPacketFactory AsPacketFactory { get; } = new AsPacketFactory();

        public DVPSecondProtocolPacketFactory DVPSecondProtocolPacketFactory { get; } = new DVPSecondProtocolPacketFactory();

        public ModbusPacketFactory ModbusPacketFactory { get; } = new ModbusPacketFactory();

        public bool IsConnected()
        {
            return connector.IsConnected();
        }

        public void Open()
        {
            connector.Open();
        }

        public void Close()
        {
            connector.Close();
        }

        public byte[] SendAndReceive(byte[] data)
        {
            return connector.SendAndReceive(data);
        }
    }
}
