namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Cycle time setting of an IO-Link port.
    /// </summary>
    public enum PortCycle
    {
        Default = 0,
        Cycle_5
    }
}
