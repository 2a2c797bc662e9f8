namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of serial line a COM port supports.
    /// </summary>
    public enum ComType
    {
    }
}
