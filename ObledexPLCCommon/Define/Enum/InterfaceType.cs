namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of physical port, from the DDF PhysicalPort Type keyword.
    /// </summary>
    public enum InterfaceType
    {
        COM,
        ETH,
        CAN,
        USB,
        IOLink
    }
}
