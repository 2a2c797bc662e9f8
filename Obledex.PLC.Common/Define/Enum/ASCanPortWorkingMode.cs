namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Working mode of an AS CPU's CAN port (value of its DDF parameter).
    /// </summary>
    public enum ASCanPortWorkingMode
    {
        Slave = 0,
        SLAVE = Slave,
        Master,
        MASTER = Master,
        Hybrid,
        ExpandHybrid,
        CANopenMaster,
        CANopenSlave
    }
}
