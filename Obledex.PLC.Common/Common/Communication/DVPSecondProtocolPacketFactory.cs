namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// The second protocol of the DVP series, which every CPU answers: function 0x67 returns the
    /// CPU's model code (2 bytes). It is framed like standard Modbus.
    /// </summary>
    public class DVPSecondProtocolPacketFactory : ModbusPacketFactory
    {
        public void Set67FuncParams(short slaveId)
        {
            SetRequest(slaveId, 0x67);
        }

        public override bool Unpack(byte[] frame)
        {
            if (!base.Unpack(frame))
            {
                return false;
            }
            if (ResponseBlock.Data.Length < 2)
            {
                SetLastError(Language.ResponseIncomplete);
                return false;
            }
            ResponseBlock.ModelCode = (ushort)((ResponseBlock.Data[0] << 8) | ResponseBlock.Data[1]);
            return true;
        }
    }
}
