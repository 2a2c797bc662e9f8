namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Communication protocol, from the DDF protocol keyword. The local module bus (Modbus_RTU) is also named after the maker (Obledex), COMM or AS; Ethernet names Modbus TCP.
    /// </summary>
    public enum ProtocolType
    {
        None,
        EtherNet_IP,
        EtherNetIp = EtherNet_IP,
        EthernetIp = EtherNet_IP,
        Ethernetip = EtherNet_IP,
        Modbus_RTU,
        Obledex = Modbus_RTU,
        COMM = Modbus_RTU,
        AS = Modbus_RTU,
        CANopen,
        Canopen = CANopen,
        OpenCAN = CANopen,
        IO_Link,
        Modbus,
        Modbus_RS232 = Modbus,
        Com = Modbus,
        ModbusTcp,
        TCP = ModbusTcp,
        Modbus_TCP = ModbusTcp,
        TcpIp = ModbusTcp,
        TcpMasterCh1 = ModbusTcp,
        ModbusTCP = ModbusTcp,
        Ethernet = ModbusTcp,
        ETHERNET = ModbusTcp,
        ExecutionMonitoring,
        EtherCAT
    }
}
