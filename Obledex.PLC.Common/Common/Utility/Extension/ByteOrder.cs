namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Order of the bytes of a value: as written (big endian), or the other way round.
    /// </summary>
    public enum ByteOrder
    {
        BigEndian,
        LittleEndian,
        InverseOrder = LittleEndian
    }
}
