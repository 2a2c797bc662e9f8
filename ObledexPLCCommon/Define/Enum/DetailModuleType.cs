namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of module, from the DDF ProdFuncName keyword.
    /// </summary>
    public enum DetailModuleType
    {
        UNKNOWN = 0,
        Unknown = UNKNOWN,
        NULL,
        CPU,
        CPUMODULE = CPU,
        Cpu = CPU,
        PWR,
        DIO,
        IO = DIO,
        AIO,
        NIO,
        MIO,
        IO_MIX = MIO,
        PIO,
        TIO,
        COMM_CARD,
        EBD,
        MBD,
        Eip,
        Canopen,
        CtLink,
        EthercatSlave,
        Master_CDNU,
        EXP,
        Slave_MBUS,
        AS300,
        AS320,
        AS04SDA,
        DVPDNET,
        RackMaster
    }
}
