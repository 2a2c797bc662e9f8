namespace Obledex.PLC.Define.Enum.Communication
{
    /// <summary>
    /// Module areas that AS requests write (0x4253).
    /// </summary>
    public enum AsAreaCodeWriteType
    {
        /// <summary>Communication settings of a module, such as its data exchange tables.</summary>
        AreaCode0x0004 = 0x0004
    }
}
