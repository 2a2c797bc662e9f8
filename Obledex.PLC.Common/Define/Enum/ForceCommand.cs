namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Command that forces a coil (0x4241).
    /// Only its number is used by the communication parts; named values come with the parts that name them.
    /// </summary>
    public enum ForceCommand
    {
    }
}
