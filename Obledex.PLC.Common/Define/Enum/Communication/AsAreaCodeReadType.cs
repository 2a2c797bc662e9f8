namespace Obledex.PLC.Define.Enum.Communication
{
    /// <summary>
    /// Module areas that AS requests read (0x4254).
    /// </summary>
    public enum AsAreaCodeReadType
    {
        /// <summary>Error log of a module.</summary>
        AreaCode0x0011 = 0x0011
    }
}
