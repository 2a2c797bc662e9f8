namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of serial line a COM port supports.
    /// </summary>
    public enum ComType
    {
        RS232 = 0,
        RS485,
        RS422
    }
}
