namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Protocol of an AS00SCM function card (value of its protocol parameter).
    /// </summary>
    public enum AS00SCM_FunctionCardProtocol
    {
        Unknown = 0,
        NOT_SET_PA = Unknown,
        Modbus_RTU = 1,
        MODBUS_SERIAL = Modbus_RTU,
        Modbus_TCP = 2,
        MODBUS_ETHERNET = Modbus_TCP
    }
}
