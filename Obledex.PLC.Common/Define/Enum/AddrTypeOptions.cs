namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Modbus address type of a data exchange block in an .ex file; NoDefine when the remote device
    /// type fixes it.
    /// </summary>
    public enum AddrTypeOptions : ushort
    {
        NoDefine = 0
    }
}
