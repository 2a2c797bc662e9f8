namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Side of an EtherNet/IP connection.
    /// </summary>
    public enum Direction
    {
        Master,
        Slave
    }
}
