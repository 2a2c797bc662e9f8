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
        PWR,
        DIO,
        AIO,
        NIO,
        MIO,
        PIO,
        TIO,
        COMM_CARD,
        EBD,
        MBD
    }
}
