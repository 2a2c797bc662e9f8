namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of physical port, from the DDF PhysicalPort Type keyword.
    /// </summary>
    public enum InterfaceType
    {
        COM,
        ETH,
        Ethernet = ETH,
        CAN,
        USB,
        IOLink,
        IO_Link_0 = IOLink,
        MII
    }
}
