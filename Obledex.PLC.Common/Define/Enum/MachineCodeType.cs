namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of machine code listed in a DDF (UserDefine MachineCode Type).
    /// </summary>
    public enum MachineCodeType
    {
        CPU,
        EBD,
        MBD,
        Module,
        PWR
    }
}
