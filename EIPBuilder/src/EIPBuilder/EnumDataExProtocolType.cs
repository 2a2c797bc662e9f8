namespace EIPBuilder
{
    /// <summary>
    /// Protocol of a data exchange table (DataExTable.ProtocolType).
    /// </summary>
    public enum EnumDataExProtocolType : short
    {
        EIP = DataExTable.PT_EIP
    }
}
