namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Communication protocol, from the DDF protocol keyword.
    /// </summary>
    public enum ProtocolType
    {
        None,
        EtherNet_IP,
        Modbus_RTU,
        CANopen,
        IO_Link,
        Modbus,
        ModbusTcp,
        TCP = ModbusTcp
    }
}
