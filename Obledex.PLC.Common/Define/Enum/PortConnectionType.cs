namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// How a physical port joins a network line: a Hub port pairs with a Switch port, CascadeLogic ports share one line (Ethernet and RS-485 ports), a single port takes no line.
    /// </summary>
    public enum PortConnectionType
    {
        SinglePort = 0,
        Hub = 1,
        Switch = 2,
        CascadeLogic = 4,
        RS485 = CascadeLogic,
        Ethernet = CascadeLogic
    }
}
